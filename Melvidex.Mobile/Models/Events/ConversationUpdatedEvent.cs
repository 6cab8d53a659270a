/*
 * Marks a conversation update, identified by the fixed EventName "ConversationUpdated".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ConversationUpdatedEvent : MelvidexInternalEvent
    {
        public override string EventName => "ConversationUpdated";
    }
}
