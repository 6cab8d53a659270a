/*
 * A sub-team with its parent team's id and name, its members grouped by role, and a separate flat
 * list of directory team members.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Models.Directory;

namespace Melvidex.Mobile.Models.Team
{
    public class SubTeamReadModel
    {
        public List<RoleMember> Roles { get; set; }
        public Guid SubTeamId { get; set; }
        public string SubTeamName { get; set; }
        public Guid TeamId { get; set; }
        public List<UserDirectoryTeamMember> TeamMembers { get; set; }
        public string TeamName { get; set; }
    }
}
