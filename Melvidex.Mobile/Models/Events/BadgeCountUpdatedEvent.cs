/*
 * Marks a badge count update, identified by the fixed EventName "BadgeCountUpdatedEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class BadgeCountUpdatedEvent : MelvidexInternalEvent
    {
        public override string EventName => "BadgeCountUpdatedEvent";
    }
}
