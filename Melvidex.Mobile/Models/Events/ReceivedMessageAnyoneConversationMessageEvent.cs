/*
 * Marks a received message-anyone conversation message, identified by EventName
 * "ReceivedMessageAnyoneConversationMessageEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ReceivedMessageAnyoneConversationMessageEvent : MelvidexInternalEvent
    {
        public override string EventName => "ReceivedMessageAnyoneConversationMessageEvent";
    }
}
