/*
 * A team read model with members, sub-teams and service lines, each created empty in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models.SubTeams;
namespace WelneRa.Api.Contract.Models.Teams
{
    public class TeamReadModelDto
    {
        public TeamReadModelDto()
        {
            Members = new List<TeamMemberReadModelDto>();
            SubTeams = new List<SubTeamReadModelDto>();
            // Service lines hold TemplateTypeDto values, the same enum used for routing template
            // types.
            ServiceLines = new List<TemplateTypeDto>();
        }

        public Guid TeamId { get; set; }
        public string Name { get; set; }
        public IEnumerable<TeamMemberReadModelDto> Members { get; set; }
        public IEnumerable<SubTeamReadModelDto> SubTeams { get; set; }
        public IEnumerable<TemplateTypeDto> ServiceLines { get; set; }
    }
}
