/*
 * One sub-team member: sub-team, user and role ids, the user's full name, role name and DND flag.
 */
using System;
namespace WelneRa.Api.Contract.Models.SubTeams
{
    public class SubTeamMemberReadModelDto
    {
        public Guid SubTeamId { get; set; }
        public Guid UserId { get; set; }
        public string UserFullName { get; set; }
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public bool DND { get; set; }
    }
}
