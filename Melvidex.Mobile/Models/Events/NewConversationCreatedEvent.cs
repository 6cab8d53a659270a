/*
 * Marks creation of a new conversation, identified by EventName "NewConversationCreatedEvent".
 */
namespace Melvidex.Mobile.Models.Events
{

    public class NewConversationCreatedEvent : MelvidexInternalEvent
    {
        public override string EventName => "NewConversationCreatedEvent";
    }
}
