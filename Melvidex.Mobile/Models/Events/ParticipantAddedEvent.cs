/*
 * Marks that a participant was added, identified by EventName "ParticipantAddedEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ParticipantAddedEvent : MelvidexInternalEvent
    {
        public override string EventName => "ParticipantAddedEvent";
    }
}
