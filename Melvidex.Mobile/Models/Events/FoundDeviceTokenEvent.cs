/*
 * Marks that a device token was found, identified by EventName "FoundDeviceTokenEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class FoundDeviceTokenEvent : MelvidexInternalEvent
    {
        public override string EventName => "FoundDeviceTokenEvent";
    }
}
