namespace Melvidex.Mobile.Models.Events
{
    /// <summary>
    /// FCM token has expired.
    /// </summary>
    public class FCMTokenExpiredEvent : MelvidexInternalEvent
    {
        /// <summary>
        /// The string drops the FCM prefix of the class name; compare against it exactly.
        /// </summary>
        public override string EventName => "TokenExpiredEvent";
    }
}
