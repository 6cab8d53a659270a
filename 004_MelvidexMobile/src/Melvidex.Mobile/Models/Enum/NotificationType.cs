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
        NoMoreEscalationMessage
    }
}
