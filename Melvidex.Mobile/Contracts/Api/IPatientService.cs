/*
 * Declares async patient lookups: a filtered patient list, a patient's issues, and for one issue
 * its escalation schedule and possible responders.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Contracts.Api
{
    public interface IPatientService
    {
        /// <summary>
        /// With no arguments the name filter is an empty string and top is 25.
        /// </summary>
        Task<IEnumerable<PatientInfo>> GetPatientList(string nameFilter = "", int top = 25);
        Task<IEnumerable<Issue>> GetIssuesByPatientId(Guid patientId);
        Task<IEnumerable<EscalationSchedule>> GetEscalationSchedule(Guid patientId, Guid issueId);
        /// <summary>
        /// Team ids come in as one string, not as a typed list.
        /// </summary>
        Task<IEnumerable<RecipientForPatientConversation>> GetIssueResponders(Guid patientId, Guid issueId, string teamIds);
    }
}
