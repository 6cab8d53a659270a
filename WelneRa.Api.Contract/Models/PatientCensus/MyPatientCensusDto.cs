/*
 * Groups census patients under one role, with team and sub-team ids nullable so either can be
 * absent.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class MyPatientCensusDto
    {
        public MyPatientCensusDto()
        {
            // Patients starts empty so callers can add to it directly.
            Patients = new List<PatientCensusDto>();
        }
        public Guid? TeamId { get; set; }
        public string TeamName { get; set; }
        public Guid? SubTeamId { get; set; }
        public string SubTeamName { get; set; }
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public List<PatientCensusDto> Patients { get; set; }
    }
}
