/*
 * Carries a team id and a user id, both as Guids.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddTeamMemberCommandDto : BaseCommandDto
    {
        public Guid TeamId { get; set; }
        public Guid UserId { get; set; }
    }
}
