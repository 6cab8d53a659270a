/*
 * Chat message that also carries a patient message state and a priority.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public class PatientMessage : Message
    {
        public PatientMessageState MessageState { get; set; }
        public MessagePriority MessagePriority { get; set; }
    }
}
