/*
 * Marks a change to a conversation's escalation, identified by its fixed EventName string.
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ConversationEscalationChangedEvent : MelvidexInternalEvent
    {
        public override string EventName => "ConversationEscalatioChangedEvent";
    }
}
