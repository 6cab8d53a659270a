/*
 * Lists one team with both IDs, its name, member and sub-team counts, units, tags, members,
 * sub-teams and sort order. Type defaults to the name of RecordTypeDto.Team. MemberCount and
 * SubTeamCount are stored apart from the Members and SubTeams lists, so nothing here keeps the
 * counts equal to the list sizes.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models.SubTeams;
using WelneRa.Api.Contract.Models.Teams;

namespace WelneRa.Api.Contract.Models
{
    /// <summary>
    /// Represents a read model for team usage.
    /// </summary>
    [Serializable]
    public class TeamListItemReadModelDto
    {
        public string Type { get; set; } = RecordTypeDto.Team.ToString();

        public Guid Id { get; set; }

        public Guid TeamId { get; set; }

        /// <summary>
        /// Gets or sets team name.
        /// </summary>
        /// <value>Team name.</value>
        public string Name { get; set; }

        public int MemberCount { get; set; }

        public int SubTeamCount { get; set; }

        public IList<UnitReadModelDto> Units { get; set; }

        public List<TeamTagReadModelDto> Tags { get; set; }

        public List<TeamMemberReadModelDto> Members { get; set; }

        public List<SubTeamReadModelDto> SubTeams { get; set; }

        public short SortOrder { get; set; }
    }
}
