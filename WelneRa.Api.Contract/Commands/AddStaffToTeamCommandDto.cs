/*
 * Carries a team id, a string staff id and the team role to give.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class AddStaffToTeamCommandDto : BaseCommandDto
    {
        public Guid TeamId { get; set; }
        public string StaffId { get; set; }
        public TeamRoleDto TeamRole { get; set; }
    }
}
