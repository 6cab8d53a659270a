/*
 * Marks a change of DND state, identified by the fixed EventName "DNDStateChanged".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class DNDStateChangedEvent : MelvidexInternalEvent
    {
        public override string EventName => "DNDStateChanged";
    }
}
