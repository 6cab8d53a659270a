/*
 * Lists the kinds of events in a conversation: participants added or removed, subject and patient
 * changes, responses and declines, escalation, notification failures, and attachment downloads.
 * None comes first, so it takes the value 0 and is what an unset field holds.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum ConversationEventType
    {
        None,
        ParticipantAddedByUser,
        ParticipantAddedByEscalation,
        ParticipantAddedByDelegation,
        ParticipantRemoved,
        SubjectChanged,
        PatientMoved,
        PatientConversationCreated,
        UserFailedToRespond,
        UserNotPartOfConversation,
        UserOnIt,
        UserRemovedDueToDelegation,
        MelvidexPatientMappedToIntegrationPatient,
        ConversationEscalationHasNoMoreSteps,
        FailedToNotifyUser,
        UserDeclinedResponsibility,
        PatientDischarged,
        UserDND,
        AttachmentDownloaded,
        ParticipantSkippedInEscalation
    }
}
