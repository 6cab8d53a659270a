/*
 * Marks a conversation's removal, identified by the fixed EventName "ConversationRemoved".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ConversationRemovedEvent : MelvidexInternalEvent
    {
        public override string EventName => "ConversationRemoved";
    }
}
