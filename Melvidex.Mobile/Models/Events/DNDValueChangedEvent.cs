/*
 * Marks a change of DND value, identified by the fixed EventName "DNDValueChanged".
 */
namespace Melvidex.Mobile.Models.Events
{
    internal class DNDValueChangedEvent : MelvidexInternalEvent
    {
        public override string EventName => "DNDValueChanged";
    }
}
