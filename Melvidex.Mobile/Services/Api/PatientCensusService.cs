/*
 * Wraps the messaging API calls behind the patient census: the census view, team lists, team
 * drill-down, patient profile, care team, outstanding messages and digest, plus pinning and search
 * auditing. Reads follow one pattern: build a URL, GET through the base class, then map the DTOs
 * with PatientCensusProfile.Map. A missing single object returns null, and a missing collection
 * returns an empty list. Writes POST an empty body, so the URL alone carries the action. The
 * digest also flags the current user's own messages using the CurrentUser from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Models;
using WelneRa.Api.Contract.Models.PatientCensus;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.PatientCensus;

namespace Melvidex.Mobile.Services.Api
{
    public class PatientCensusService : ApiServiceBase, IPatientCensusService
    {
        private readonly ILogService _logger;

        public PatientCensusService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser, ILogService logger) : base(messagingApiHttpClient, currentUser)
        {
            _logger = logger;
        }

        public async Task<MyPatientCensus> GetPatientCensusTeam()
		{
            var baseUrl = $"api/patientCensus";
            var result = await Get<MobileMyPatientCensusDto>(baseUrl);

            return result.Data != null ? PatientCensusProfile.Map(result.Data) : null;
        }

        public async Task<ApiResult> AuditPatientSearch(string searchText)
        {
            var url = $"api/patientCensus/searchAudit/{searchText}";

            // The search text travels only in the path, and the body is an empty string.
            return await Post(url,"");
        }

        public async Task<IEnumerable<PatientCensusTeamModel>> GetMyTeams()
        {
            var url = $"api/patientCensus/myTeams";
            var result = await GetList<PatientCensusTeamDto>(url);

            // The mapping is a deferred Select, so it runs again each time the caller enumerates
            // the result.
            return result.Data == null ? new List<PatientCensusTeamModel>() : result.Data.Select(a => PatientCensusProfile.Map(a));
        }

        public async Task<PatientCensusTeamModel> GetTeamSubteamsAndPatients(Guid teamId)
		{
			var url = $"api/patientCensus/team/{teamId}";
			var result = await Get<PatientCensusTeamDto>(url);

            return result.Data != null ? PatientCensusProfile.Map(result.Data) : null;
		}

		public async Task<PatientProfileCardModel> GetPatientProfile(Guid patientId)
		{
			var url = $"api/patient/{patientId}/profile";
			var result = await Get<PatientProfileCard>(url);

            return result.Data != null ? PatientCensusProfile.Map(result.Data) : null;
		}

        public async Task<PatientProfileCareTeamModel> GetPatientCareTeam(Guid patientId)
        {
            var url = $"api/careteam/patient/{patientId}";
            var result = await Get<CareTeamPatientInformationReadModelDto>(url);

            return result.Data != null ? PatientCensusProfile.Map(result.Data) : null;
        }

        public async Task<IEnumerable<PatientOutstandingMessageModel>> GetPatientMessages(Guid patientId)
        {
            var url = $"api/patient/{patientId}/outstandingMessages";
            var result = await GetList<PatientOutstandingMessageDto>(url);

            return result.Data == null ? new List<PatientOutstandingMessageModel>() : result.Data.Select(a => PatientCensusProfile.Map(a));
        }

        public async Task<ApiResult> PinPatient(Guid patientId, bool pin)
        {
            // For example, pin true posts to api/patientCensus/{id}/pinned, and false posts to
            // api/patientCensus/{id}/unpinned.
            var url = pin == true ? $"api/patientCensus/{patientId}/pinned" : $"api/patientCensus/{patientId}/unpinned";

            return await Post(url,"");
        }

        public async Task<IEnumerable<DigestMessage>> GetPatientDigest(Guid patientId)
        {
            var url = $"api/digest/patient/{patientId}";
            var result = await GetList<TranscriptItemDto>(url);

			// Only items of the Message subtype are kept, and other transcript items are dropped.
			// ToList materializes the models so the IsYou flags set below stay on the returned
			// objects instead of being lost on re-enumeration.
			var digestMessage = result.Data == null ? new List<DigestMessage>() : result.Data.OfType<TranscriptItemDto.Message>().Select(a => PatientCensusProfile.Map(a)).ToList();

            foreach (var message in digestMessage)
            {
                // A message counts as the user's own when its SenderId equals the signed-in
                // UserId.
                message.IsYou = CurrentUser.UserId == message.SenderId;

            }

            return digestMessage;
        }

        public async Task<PatientDigestReadModel> GetPatientDigestInfo(Guid patientId)
        {
            var url = $"api/patient/{patientId}";
            var result = await Get<AnonymousPatientDigestReadModel>(url);

            return result.Data != null ? PatientCensusProfile.Map(result.Data) : null;
        }
    }
}
