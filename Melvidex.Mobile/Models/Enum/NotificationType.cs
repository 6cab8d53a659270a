/*
 * Notification kinds, where most later names alias existing values and two extend the range.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum NotificationType
    {
        None,
        PatientMessage,
        DirectMessage,
        MessageAnyone,
        MassNotification,
        Call,
        Generic,
        AddUserNotification,
        CallHangUp,
        UserDisabled,
        NoMoreEscalationMessage,
        Alert = MassNotification,
        MessageAnyoneMessage = MessageAnyone,
        CallHangup = CallHangUp,
        /// <summary>
        /// Takes 11, one past NoMoreEscalationMessage at 10, so it collides with no member.
        /// </summary>
        Custom = NoMoreEscalationMessage + 1,
        PatientConversation = PatientMessage,
        DirectConversation = DirectMessage,
        GroupConversation = MessageAnyone,
        /// <summary>
        /// Follows Custom at 12, so both move if members are inserted above
        /// NoMoreEscalationMessage.
        /// </summary>
        CareTeamConversation = Custom + 1,
        MassNotificationActivity = MassNotification
    }
}
