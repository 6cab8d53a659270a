/*
 * Sub-team read model with roles and team members, marked by a Type string; Roles and TeamMembers
 * start as empty lists.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.SubTeams
{
    public class SubTeamReadModelDto
    {
        public SubTeamReadModelDto()
        {
            Roles = new List<RoleMemberDto>();
            TeamMembers = new List<WelneRa.Api.Contract.Models.Teams.TeamMemberReadModelDto>();
        }
        /// <summary>
        /// Defaults to the SubTeam enum member's name via ToString, so serialized records carry
        /// that text rather than a number.
        /// </summary>
        public string Type { get; set; } = RecordTypeDto.SubTeam.ToString();
        /// <summary>
        /// Id and SubTeamId are separate properties, as are Name and SubTeamName; nothing here
        /// keeps them equal.
        /// </summary>
        public Guid Id { get; set; }
        public Guid SubTeamId { get; set; }
        public string SubTeamName { get; set; }
        public Guid TeamId { get; set; }
        public string TeamName { get; set; }
        public List<RoleMemberDto> Roles { get; set; }
        public List<WelneRa.Api.Contract.Models.Teams.TeamMemberReadModelDto> TeamMembers { get; set; }
        public string Name { get; set; }
        public short SortOrder { get; set; }
    }
}
