/*
 * Carries a user id, team id and team role; unlike the staff-based team command, the person is a
 * Guid.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class AddUserToTeamCommandDto : BaseCommandDto
    {
        public Guid UserId { get; set; }
        public Guid TeamId { get; set; }
        public TeamRoleDto TeamRole { get; set; }
    }
}
