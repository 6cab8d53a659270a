/*
 * Marks receipt of a new conversation event, identified by EventName
 * "ReceivedNewConversationEventEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ReceivedNewConversationEventEvent : MelvidexInternalEvent
    {
        public override string EventName => "ReceivedNewConversationEventEvent";
    }
}
