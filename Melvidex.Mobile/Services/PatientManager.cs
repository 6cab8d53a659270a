/*
 * A thin layer over the patient API service. Patient lists and issues pass straight through.
 * Finding who can respond to an issue first loads the issue's escalation schedule, then requests
 * responders for the teams that schedule names.
 */
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Models.Patient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Services
{
    public class PatientManager : IPatientManager
    {
        private readonly IPatientService _patientService;

        public PatientManager(IPatientService patientService)
        {
            _patientService = patientService;
        }

        /// <summary>
        /// The defaults, an empty name filter and a top of 25, are forwarded to the service
        /// unchanged.
        /// </summary>
        public async Task<IEnumerable<PatientInfo>> GetPatientList(string nameFilter = "", int top = 25)
        {
            return await _patientService.GetPatientList(nameFilter, top);
        }

        public async Task<IEnumerable<Issue>> GetIssuesByPatientId(Guid patientId)
        {
            return await _patientService.GetIssuesByPatientId(patientId);
        }

        public async Task<IEnumerable<RecipientForPatientConversation>> GetIssueResponders(Guid patientId, Guid issueId)
        {
            var escalationSchedule = (await _patientService.GetEscalationSchedule(patientId, issueId)).ToList();

            if (escalationSchedule.Any())
            {
                // Team ids are sent as one comma-separated string, so a schedule with two entries
                // gives "id1,id2". Repeated team ids are kept.
                var teamIdsStr = string.Join(",", escalationSchedule.Select(e => e.TeamId.ToString()));

                return await _patientService.GetIssueResponders(patientId, issueId, teamIdsStr);
            }

            // An empty schedule skips the responder request and returns an empty list, never null.
            return new List<RecipientForPatientConversation>();
        }
    }
}
