/*
 * Carries a role id and a user id, plus the inherited originator fields.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddRoleMemberCommandDto : BaseCommandDto
    {
        public Guid RoleId { get; set; }
        public Guid UserId { get; set; }
    }
}
