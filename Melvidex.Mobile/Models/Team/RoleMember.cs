/*
 * A role within a sub-team, with its members and an integer display order.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Models.Team
{
    public class RoleMember
    {
        public int DisplayOrder { get; set; }
        public List<SubTeamMemberReadModel> Members { get; set; }
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
    }
}
