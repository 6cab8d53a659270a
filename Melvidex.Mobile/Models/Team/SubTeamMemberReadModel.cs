/*
 * One member of a sub-team: the user id and full name, plus the role and sub-team ids.
 */
using System;

namespace Melvidex.Mobile.Models.Team
{
    public class SubTeamMemberReadModel
    {
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public Guid SubTeamId { get; set; }
        public string UserFullName { get; set; }
        public Guid UserId { get; set; }
    }
}
