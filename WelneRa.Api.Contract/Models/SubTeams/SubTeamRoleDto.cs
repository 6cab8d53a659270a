/*
 * Pairs a role id with its int display order.
 */
using System;
namespace WelneRa.Api.Contract.Models.SubTeams
{
    public class SubTeamRoleDto
    {
        public Guid RoleId { get; set; }
        public int DisplayOrder { get; set; }
    }
}
