/*
 * Care provider summary used by census and team info models; the lower-case property names
 * serialize as written under default naming, and isOnline is kept apart from onlineStatus.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class PatientCensusCareProviderDto
    {
        public Guid userId { get; set; }
        public string name { get; set; }
        public string title { get; set; }
        public bool isOnline { get; set; }
        public DelegatedByDto delegatedBy { get; set; }
        public OnlineStatusDto onlineStatus { get; set; }
    }
}
