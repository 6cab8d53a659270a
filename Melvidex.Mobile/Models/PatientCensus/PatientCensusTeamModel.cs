/*
 * A census team with its id, name, member count and sub-teams. MemberCount is stored, not counted
 * from the sub-teams.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
    public class PatientCensusTeamModel
    {
        public int MemberCount { get; set; }
        public string Name { get; set; }
        public List<PatientCensusSubTeamModel> SubTeams { get; set; }
        public Guid TeamId { get; set; }
    }
}
