/*
 * Marks a new patient conversation, identified by the fixed EventName "NewPatientConversation".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ReceivedNewPatientConversationEvent : MelvidexInternalEvent
    {
        public override string EventName => "NewPatientConversation";
    }
}
