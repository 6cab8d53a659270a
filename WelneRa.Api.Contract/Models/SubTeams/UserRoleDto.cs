/*
 * Pairs a user id with a role id.
 */
using System;
namespace WelneRa.Api.Contract.Models.SubTeams
{
    public class UserRoleDto
    {
        public Guid UserId { get; set; }
        public Guid RoleId { get; set; }
    }
}
