/*
 * Marks a new conversation message, identified by EventName "ReceivedNewConversationMessageEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ReceivedNewConversationMessageEvent : MelvidexInternalEvent
    {
        public override string EventName => "ReceivedNewConversationMessageEvent";
    }
}
