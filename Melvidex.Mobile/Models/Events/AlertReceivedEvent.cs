/*
 * Marks that an alert was received, identified by the fixed EventName "AlertReceivedEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class AlertReceivedEvent : MelvidexInternalEvent
    {
        public override string EventName => "AlertReceivedEvent";
    }
}
