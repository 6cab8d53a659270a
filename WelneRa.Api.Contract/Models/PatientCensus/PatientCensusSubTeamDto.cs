/*
 * A sub-team's census: id, name and patients, with the list created empty so it is never null on a
 * new instance.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class PatientCensusSubTeamDto
    {
        public PatientCensusSubTeamDto()
        {
            Patients = new List<PatientCensusDto>();
        }
        public Guid SubTeamId { get; set; }
        public string SubTeamName { get; set; }
        public List<PatientCensusDto> Patients { get; set; }
    }
}
