/*
 * Team id and name with care provider summaries for the administrator and team leader, both null
 * until set.
 */
using System;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class PatientCensusTeamInfoDto
    {
        public Guid TeamId { get; set; }
        public string Name { get; set; }
        public PatientCensusCareProviderDto Administrator { get; set; }
        public PatientCensusCareProviderDto TeamLeader { get; set; }
    }
}
