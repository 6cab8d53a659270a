/*
 * Translates the API contract's ConversationEventTypeDto into the app's ConversationEventType with
 * a switch over eighteen shared members. Matching is by member name, so the two enums need not
 * share numeric values. Any Dto value not listed falls to the default branch and becomes None
 * instead of throwing. This differs from ParticipantTypeHelper and StaffTypeHelper, which throw on
 * unknown input.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.Enum
{
    public static class ConversationEventTypeHelper
    {
        /// <summary>
        /// A pure lookup with no state: the same input always yields the same output, and no case
        /// throws.
        /// </summary>
        public static ConversationEventType ConvertDto(ConversationEventTypeDto source)
        {
            switch (source)
            {
                // None maps to None explicitly, and the default branch gives None too, so callers
                // cannot tell a real None from an unmapped value.
                case ConversationEventTypeDto.None:
                    return ConversationEventType.None;
                case ConversationEventTypeDto.ParticipantAddedByUser:
                    return ConversationEventType.ParticipantAddedByUser;
                case ConversationEventTypeDto.ParticipantAddedByEscalation:
                    return ConversationEventType.ParticipantAddedByEscalation;
                case ConversationEventTypeDto.ParticipantAddedByDelegation:
                    return ConversationEventType.ParticipantAddedByDelegation;
                case ConversationEventTypeDto.ParticipantRemoved:
                    return ConversationEventType.ParticipantRemoved;
                case ConversationEventTypeDto.SubjectChanged:
                    return ConversationEventType.SubjectChanged;
                case ConversationEventTypeDto.PatientMoved:
                    return ConversationEventType.PatientMoved;
                case ConversationEventTypeDto.PatientConversationCreated:
                    return ConversationEventType.PatientConversationCreated;
                case ConversationEventTypeDto.UserFailedToRespond:
                    return ConversationEventType.UserFailedToRespond;
                case ConversationEventTypeDto.UserNotPartOfConversation:
                    return ConversationEventType.UserNotPartOfConversation;
                case ConversationEventTypeDto.UserOnIt:
                    return ConversationEventType.UserOnIt;
                case ConversationEventTypeDto.UserRemovedDueToDelegation:
                    return ConversationEventType.UserRemovedDueToDelegation;
                case ConversationEventTypeDto.MelvidexPatientMappedToIntegrationPatient:
                    return ConversationEventType.MelvidexPatientMappedToIntegrationPatient;
                case ConversationEventTypeDto.ConversationEscalationHasNoMoreSteps:
                    return ConversationEventType.ConversationEscalationHasNoMoreSteps;
                case ConversationEventTypeDto.FailedToNotifyUser:
                    return ConversationEventType.FailedToNotifyUser;
                case ConversationEventTypeDto.UserDeclinedResponsibility:
                    return ConversationEventType.UserDeclinedResponsibility;
                case ConversationEventTypeDto.PatientDischarged:
                    return ConversationEventType.PatientDischarged;
                case ConversationEventTypeDto.UserDND:
                    return ConversationEventType.UserDND;
                // An unlisted value, such as a cast integer outside the Dto's members, lands here
                // and silently becomes None.
                default:
                    return ConversationEventType.None;

            }
        }
    }
}
