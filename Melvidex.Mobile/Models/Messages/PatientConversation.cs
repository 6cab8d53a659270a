/*
 * Patient conversation that adds a subject and patient info to the conversation base.
 */
using Melvidex.Mobile.Models.Patient;

namespace Melvidex.Mobile.Models.Messages
{
    public class PatientConversation : ConversationBase
    {
        public string Subject { get; set; }
        public PatientInfo Patient { get; set; }
    }
}
