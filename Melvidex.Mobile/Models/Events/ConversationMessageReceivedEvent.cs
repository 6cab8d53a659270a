/*
 * Marks a received conversation message, identified by fixed EventName
 * "ConversationMessageReceivedEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ConversationMessageReceivedEvent : MelvidexInternalEvent
    {
        public override string EventName => "ConversationMessageReceivedEvent";
    }
}
