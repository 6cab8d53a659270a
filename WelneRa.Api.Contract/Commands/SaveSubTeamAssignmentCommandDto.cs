/*
 * Request data for one sub-team, identified by its id, with lists of member user roles and patient
 * routing entries.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Models.SubTeams;
namespace WelneRa.Api.Contract.Commands
{
    public class SaveSubTeamAssignmentCommandDto
    {
        public Guid SubTeamId { get; set; }
        public IList<UserRoleDto> Members { get; set; }
        public IList<PatientRoutingTemplateDto> Patients { get; set; }
    }
}
