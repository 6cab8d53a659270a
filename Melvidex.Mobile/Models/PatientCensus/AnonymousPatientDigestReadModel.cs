/*
 * Carries a patient and that patient's conversations as API contract DTO types, where
 * PatientDigestReadModel holds app models instead.
 */
#region Using

using System.Collections.Generic;
using WelneRa.Api.Contract.Models;

#endregion

namespace Melvidex.Mobile.Models.PatientCensus
{
    public class AnonymousPatientDigestReadModel
    {
        public PatientReadModelDto Patient { get; set; }
        public IEnumerable<ConversationListItemDto> Conversations { get; set; }
    }
}
