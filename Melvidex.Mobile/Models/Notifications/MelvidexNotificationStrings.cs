/*
 * Holds the string keys and values used in notification payloads. Some constants are field names,
 * such as type, msg, notificationType, conversationId, priority and tone. Others are values that
 * those fields can carry. Matching is by exact string, so changing a literal breaks whatever
 * compares against it.
 */
using System;

namespace Melvidex.Mobile.Models.Notifications
{
    public static class MelvidexNotificationStrings
    {
        /// <summary>
        /// Payload field name. The constants below are separate field names.
        /// </summary>
        public const string Type = "type";

        public const string Msg = "msg";
        public const string Alert = "alert";
        public const string NotificationType = "notificationType";
        public const string ConversationId = "conversationId";
        public const string MessageType = "messageType";

        /// <summary>
        /// Notification type values, all lowercase. Comparisons against them are case-sensitive
        /// unless the caller normalizes.
        /// </summary>
        public const string PatientMessage = "patientmessage";
        public const string DirectMessage = "directmessage";
        public const string MessageAnyone = "messageanyonemessage";
        public const string MassNotification = "massnotification";
        public const string AddUserNotification = "addusernotification";
        public const string NoMoreEscalationMessage = "nomoreescalationmessage";
        public const string Call = "call";
        public const string CallHangUp = "callhangup";
        public const string UserDisabled = "userdisabled";

        /// <summary>
        /// Field name whose value is one of the priority strings below.
        /// </summary>
        public const string Priority = "priority";

        public const string Stat = "stat"; //Messages.MessagePriority.STAT
        public const string Asap = "asap"; //Messages.MessagePriority.ASAP
        public const string Ayc = "ayc"; //Messages.MessagePriority.AYC
        public const string Onit = "onit"; //Messages.MessagePriority.OnIt
        public const string Fyi = "fyi"; //Messages.MessagePriority.FYI
        public const string Declined = "declined"; //Messages.MessagePriority.Decline

        /// <summary>
        /// Sound-related payload keys.
        /// </summary>
        public const string Tone = "tone";
        public const string Aps = "aps";
        public const string Sound = "sound";

        #region Mass Alert specific
        /// <summary>
        /// Extra field carried only by mass notifications.
        /// </summary>
        public const string MassNotificationId = "massNotificationId";
        #endregion
        #region Video call specific
        /// <summary>
        /// Fields carried by incoming call notifications.
        /// </summary>
        public const string CallerId = "callerId";
        public const string CallerName = "callerName";
        public const string VoiceOnly = "voiceOnly";
        public const string ConnectionId = "connectionId";

        #endregion
    }
}
