/*
 * Marks a conversation message as read, identified by the fixed EventName
 * "ConversationMessageReadEvent".
 */
using Melvidex.Mobile.Models.PatientCensus;

namespace Melvidex.Mobile.Models.Events
{
    public class ConversationMessageReadEvent : MelvidexInternalEvent
    {
        public override string EventName => "ConversationMessageReadEvent";
    }
}
