/*
 * Request data pairing one user id and one role id with a list of patient routing entries.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Models.SubTeams;
namespace WelneRa.Api.Contract.Commands
{
    public class JoinPatientCareTeamCommandDto
    {
        public Guid UserId { get; set; }
        public Guid RoleId { get; set; }
        public IList<PatientRoutingTemplateDto> Patients { get; set; }
    }
}
