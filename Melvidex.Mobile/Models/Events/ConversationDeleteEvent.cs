/*
 * Marks a conversation deletion, identified by the fixed EventName "ConversationDelete".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ConversationDeleteEvent : MelvidexInternalEvent
    {
        public override string EventName => "ConversationDelete";
    }
}
