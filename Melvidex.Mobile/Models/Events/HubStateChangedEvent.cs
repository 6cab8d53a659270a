/*
 * Marks a change of hub state, identified by the fixed EventName "HubStateChanged".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class HubStateChangedEvent : MelvidexInternalEvent
    {
        public override string EventName => "HubStateChanged";
    }
}
