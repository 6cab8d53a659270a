/*
 * Reads patient data through the messaging API: a filtered patient list for conversations, a
 * patient's issues, the escalation schedule for an issue, and the staff who can respond to it.
 * Collections are mapped with PatientProfile.Map or UserProfile.MapStaffForPatient. Each falls
 * back to an empty list when the response has no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Services.Api
{
    public class PatientService : ApiServiceBase, IPatientService
    {
        private readonly ILogService _logger;

        public PatientService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser, ILogService logger) : base(messagingApiHttpClient, currentUser)
        {
            _logger = logger;
        }

        public async Task<IEnumerable<PatientInfo>> GetPatientList(string nameFilter = "", int top = 25)
        {
            // With a blank filter the query stays empty, which gives for example
            // api/directory/allConversationPatients?&$top=25&$orderby=OrderRanking. A filter of
            // "Ann Lee" becomes query=Ann%20Lee ahead of the paging parameters.
            var query = string.Empty;
            if (!string.IsNullOrWhiteSpace(nameFilter))
            {
                query = "query=" + Uri.EscapeDataString(nameFilter);
            }

            var url = $"api/directory/allConversationPatients?" + query + $"&$top={top}&$orderby=OrderRanking";
            var result = await GetList<PatientInfoDto>(url);

            // This Select is deferred, so the mapping reruns each time the caller enumerates the
            // result.
            return result.Data == null ? new List<PatientInfo>() : result.Data.Select(a => PatientProfile.Map(a));
        }

        public async Task<IEnumerable<Issue>> GetIssuesByPatientId(Guid patientId)
        {
            var relativeUri = $"api/issues/patient/{patientId}";
            var result = await GetList<PatientIssueItemReadModelDto>(relativeUri);

            return result.Data == null ? new List<Issue>() : result.Data.Select(a => PatientProfile.Map(a));
        }

        public async Task<IEnumerable<EscalationSchedule>> GetEscalationSchedule(Guid patientId, Guid issueId)
        {
            var relativeUri = $"api/careteam/patientescalations/{patientId}/issueid/{issueId}";
            var result = await GetList<EscalationScheduleDto>(relativeUri);

            return result.Data == null ? new List<EscalationSchedule>() : result.Data.Select(a => PatientProfile.Map(a));
        }

        public async Task<IEnumerable<RecipientForPatientConversation>> GetIssueResponders(Guid patientId, Guid issueId, string teamIds)
        {
            // teamIds is placed in the path exactly as passed, so its format is whatever the
            // caller builds.
            var relativeUri = $"api/careteam/patient/{patientId}/issue/{issueId}/teamIds/{teamIds}";
            var result = await GetList<PatientIssueUserReadModelDto>(relativeUri);
            var staffForPatientConversation = new List<RecipientForPatientConversation>();

            if (result.Data != null)
            {
                foreach (var patientIssueUserReadModelDto in result.Data)
                {
                    // Only the User of each row is kept. Each mapped recipient is tagged as a User
                    // staff type before it is added, and a response with no data returns the empty
                    // list.
                    var respondingStaff = UserProfile.MapStaffForPatient(patientIssueUserReadModelDto.User);
                    respondingStaff.StaffType = Models.Enum.StaffType.User;
                    staffForPatientConversation.Add(respondingStaff);
                }
            }
            return staffForPatientConversation;
        }
    }
}
