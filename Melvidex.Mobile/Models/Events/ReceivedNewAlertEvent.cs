/*
 * Marks receipt of a new alert, identified by EventName "ReceivedNewAlertEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class ReceivedNewAlertEvent : MelvidexInternalEvent
    {
        public override string EventName => "ReceivedNewAlertEvent";
    }
}
