/*
 * A team's census holding sub-team groups, team info and patients placed directly on the team.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class PatientCensusTeamDto
    {
        public PatientCensusTeamDto()
        {
            SubTeams = new List<PatientCensusSubTeamDto>();
            // Patients is typed IEnumerable, so although it starts as an empty List, adding
            // patients means assigning a new sequence.
            Patients = new List<PatientCensusDto>();
        }
        public Guid TeamId { get; set; }
        public string Name { get; set; }
        public int MemberCount { get; set; }
        public List<PatientCensusSubTeamDto> SubTeams { get; set; }
        public PatientCensusTeamInfoDto Team { get; set; }
        public IEnumerable<PatientCensusDto> Patients { get; set; }
    }
}
