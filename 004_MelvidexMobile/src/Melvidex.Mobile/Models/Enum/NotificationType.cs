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
        Custom,
        PatientConversation,
        DirectConversation,
        GroupConversation,
        CareTeamConversation,
        Chat,
        AddLocation,
        MassNotificationActivity
    }
}
