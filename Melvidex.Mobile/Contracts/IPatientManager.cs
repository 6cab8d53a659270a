/*
 * Declares asynchronous patient lookups that form a chain: the patient list, then a patient's
 * issues, then the responders for one issue of that patient.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models.Patient;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Contracts
{
    public interface IPatientManager
    {
        /// <summary>
        /// With the defaults, the call passes an empty name filter and a top of 25.
        /// </summary>
        Task<IEnumerable<PatientInfo>> GetPatientList(string nameFilter = "", int top = 25);
        Task<IEnumerable<Issue>> GetIssuesByPatientId(Guid patientId);
        Task<IEnumerable<RecipientForPatientConversation>> GetIssueResponders(Guid patientId, Guid issueId);
    }
}
