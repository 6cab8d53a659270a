/*
 * Marks that the app is ready, identified by the fixed EventName "AppIsReadyEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class AppIsReadyEvent : MelvidexInternalEvent
    {
        public override string EventName => "AppIsReadyEvent";
    }
}
