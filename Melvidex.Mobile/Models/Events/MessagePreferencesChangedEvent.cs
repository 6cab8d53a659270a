/*
 * Marks a change of message preferences, identified by EventName "MessagePreferencesValueChanged".
 */
namespace Melvidex.Mobile.Models.Events
{
    internal class MessagePreferencesChangedEvent : MelvidexInternalEvent
    {
        public override string EventName => "MessagePreferencesValueChanged";
    }
}
