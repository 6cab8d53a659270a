/*
 * Converts between the mobile app's conversation models and the API contract DTOs in both
 * directions, using static Map, MapPatient, MapDirect and MapMessageAnyone overloads. Outgoing
 * commands become request DTOs stamped with a device description. Incoming read models become app
 * models, and their nested lists are built by calling sibling overloads on each element. Every
 * method returns null for a null source, and null source collections become empty lists.
 * Priorities, participant types, timestamps, media URLs and some event payloads are converted by
 * resolver classes, and the only shared state is the static platform string.
 */
namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles
{
    using CustomResolvers;
    using Models.Commands;
    using WelneRa.Api.Contract.Commands;
    using WelneRa.Api.Contract.Models;
    using WelneRa.Api.Contract.Models.MessageAnyone;
    using Models.Messages;
    using System.Linq;
    using Plugin.DeviceInfo;

    /// <summary>
    /// Stateless apart from the platform string, so any overload can be called in any order and
    /// from any caller once the static constructor has run.
    /// </summary>
    public class ConversationProfile
    {
        /// <summary>
        /// Device description copied into the Device field of every outgoing command DTO; it stays
        /// null when device info is not supported, so those DTOs then carry a null Device.
        /// </summary>
        static readonly string platform;

        /// <summary>
        /// Runs once, before the first use of any member, so every mapper sees the same value; the
        /// string is the platform, model and version joined by single spaces.
        /// </summary>
        static ConversationProfile()
        {
            if (CrossDeviceInfo.IsSupported)
            {
                platform = string.Format(@"{0} {1} {2}", CrossDeviceInfo.Current.Platform, CrossDeviceInfo.Current.Model,
                    CrossDeviceInfo.Current.Version);
            }
        }

        /// <summary>
        /// Fills UserId and OriginatingUserId from the same source UserId, and converts priority
        /// with the patient-message resolver rather than the direct-message one.
        /// </summary>
        public static SendChatMessageCommandDto Map(SendConversationMessageCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new SendChatMessageCommandDto()
            {
                Content = source.Content,
                ConversationId = source.ConversationId,
                Device = platform,
                Priority = ApiPatientMessagePriorityResolver.Resolve(source.Priority),
                UserId = source.UserId,
                OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// The command's Content lands in the DTO's Message property, and no priority is sent for
        /// this command.
        /// </summary>
        public static SendUserOnItCommandDto Map(SendOnItCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new SendUserOnItCommandDto()
            {
                Message = source.Content,
                ConversationId = source.ConversationId,
                Device = platform,
                UserId = source.UserId,
                OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// The app's ConversationId becomes the DTO's ThreadId, and priority goes through the
        /// direct-message resolver.
        /// </summary>
        public static SendDirectMessageCommandDto Map(SendDirectMessageCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new SendDirectMessageCommandDto()
            {
                Content = source.Content,
                Device = platform,
                Priority = ApiDirectMessagePriorityResolver.Resolve(source.Priority),
                ThreadId = source.ConversationId,
                UserId = source.UserId,
                OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// Unlike the other send commands, only OriginatingUserId is set from UserId; the DTO's
        /// UserId is left at its default.
        /// </summary>
        public static SendMessageAnyoneMessageCommandDto Map(SendMessageAnyoneMessageCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new SendMessageAnyoneMessageCommandDto
            {
                Content = source.Content,
                ConversationId = source.ConversationId,
                Device = platform,
                OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// Outgoing direction of the participant pair: the type is converted by
        /// ParticipantTypeDtoResolver, while the reverse overload below uses
        /// ParticipantTypeResolver.
        /// </summary>
        public static MessageAnyoneParticipantDto Map(MessageAnyoneParticipant source)
        {
            if (source == null)
            {
                return null;
            }

            return new MessageAnyoneParticipantDto()
            {
              ParticipantId = source.ParticipantId,
              ParticipantType = ParticipantTypeDtoResolver.Resolve(source.ParticipantType),
            };
        }

        /// <summary>
        /// Incoming counterpart of the overload above; the participant id is copied unchanged.
        /// </summary>
        public static MessageAnyoneParticipant Map(MessageAnyoneParticipantDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new MessageAnyoneParticipant()
            {
                ParticipantId = source.ParticipantId,
                ParticipantType = ParticipantTypeResolver.Resolve(source.ParticipantType),
            };
        }

        /// <summary>
        /// The participant type is always set to InternalUser whatever the source holds, and the
        /// member's Id comes from the source UserId rather than StaffId.
        /// </summary>
        public static ConversationMember Map(ParticipantReadModelDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new ConversationMember
            {
                Id = source.UserId,
                StaffId = source.StaffId,
                Name = source.Name,
                Title = source.Title,
                TeamName = source.TeamName,
                RoleName = source.RoleName,
                UserIsResponsible = source.UserIsResponsible,
                DND = source.DND,
                ParticipantType = Models.Enum.ParticipantType.InternalUser,
            };
        }

        /// <summary>
        /// Builds a patient conversation: the patient is mapped by PatientProfile.Map, and each
        /// participant and receipt is mapped by the matching overload in this class; either list
        /// becomes empty, not null, when missing.
        /// </summary>
        public static PatientConversation MapPatient(ConversationReadModelDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new PatientConversation
            {
                Patient = PatientProfile.Map(source.Patient),
                Subject = source.Subject,
                ConversationId = source.Id,
                Participants = source.Participants == null ? new System.Collections.Generic.List<ConversationMember>() : source.Participants.Select(a => Map(a)).ToList(),
                ReceivedBy = source.ReceivedBy == null ? new System.Collections.Generic.List<UserMessageReceived>() : (source.ReceivedBy.Select(a => Map(a)).ToList()),
            };
        }

        /// <summary>
        /// Timestamp goes through UtcDateTimeResolver, while TimestampUTC and the timestamp string
        /// are copied unchanged; the media URL is resolved from the whole message, and content that
        /// is empty or whitespace only, such as "  ", becomes null.
        /// </summary>
        public static PatientMessage MapPatient(ConversationItemDto.Message source)
        {
            if (source == null)
            {
                return null;
            }

            return new PatientMessage
            {
                Timestamp = UtcDateTimeResolver.Resolve(source.Timestamp),
                TimeStampString = source.TimestampString,
                TimestampUTC = source.TimestampUTC,
                MessagePriority = MessagePriorityResolver.Resolve(source.Priority),
                ConversationId = source.ConversationId,
                MediaUrl = MediaUrlResolver.Resolve(source),
                MessageId = source.MessageId,
                ReceivedBy = source.ReceivedBy == null ? new System.Collections.Generic.List<UserMessageReceived>() : (source.ReceivedBy.Select(a => Map(a)).ToList()),
                SenderName = source.SenderName,
                SenderId = source.SenderId,
                FileName = source.FileName,
                MessageContent = string.IsNullOrWhiteSpace(source.Content) ? null : source.Content
            };
        }

        /// <summary>
        /// All three DateTime values, ReceivedTimestamp, Created and LastModified, pass through
        /// UtcDateTimeResolver; the received-time string is copied as given.
        /// </summary>
        public static UserMessageReceived Map(UserMessageReceivedDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new UserMessageReceived()
            {
                ReceivedTimestamp = UtcDateTimeResolver.Resolve(source.ReceivedTimestamp),
                TimeStampString = source.ReceivedTimestampString,
                Created = UtcDateTimeResolver.Resolve(source.Created),
                Email = source.Email,
                FirstName = source.FirstName,
                Id = source.Id,
                LastModified = UtcDateTimeResolver.Resolve(source.LastModified),
                LastName = source.LastName,
                Name = source.Name,
                OfficePhone = source.OfficePhone,
                Phone = source.Phone,
                StaffId = source.StaffId,
                Title = source.Title
            };
        }

        /// <summary>
        /// Same message DTO as MapPatient, but priority is converted by
        /// DirectMessagePriorityResolver into Priority, and FileName is not copied.
        /// </summary>
        public static DirectMessage MapDirect(ConversationItemDto.Message source)
        {
            if (source == null)
            {
                return null;
            }

            return new DirectMessage()
            {
                Timestamp = UtcDateTimeResolver.Resolve(source.Timestamp),
                TimestampUTC = source.TimestampUTC,
                TimeStampString = source.TimestampString,
                Priority = DirectMessagePriorityResolver.Resolve(source.Priority),
                ConversationId = source.ConversationId,
                MediaUrl = MediaUrlResolver.Resolve(source),
                MessageId = source.MessageId,
                ReceivedBy = source.ReceivedBy == null ? new System.Collections.Generic.List<UserMessageReceived>() : (source.ReceivedBy.Select(a => Map(a)).ToList()),
                SenderName = source.SenderName,
                SenderId = source.SenderId,
                MessageContent = string.IsNullOrWhiteSpace(source.Content) ? null : source.Content
            };
        }

        /// <summary>
        /// A direct conversation carries only its id, receipts and participants; the subject and
        /// patient of the read model are not mapped here.
        /// </summary>
        public static DirectMessageConversation MapDirect(ConversationReadModelDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new DirectMessageConversation
            {
                ConversationId = source.Id,
                ReceivedBy = source.ReceivedBy == null ? new System.Collections.Generic.List<UserMessageReceived>() : (source.ReceivedBy.Select(a => Map(a)).ToList()),
                Participants = source.Participants == null ? new System.Collections.Generic.List<ConversationMember>() : source.Participants.Select(a => Map(a)).ToList(),
            };
        }

        /// <summary>
        /// IsYou is taken from IsMyMessage, DateSent becomes Timestamp through UtcDateTimeResolver,
        /// and whitespace-only content becomes null.
        /// </summary>
        public static MessageAnyoneMessage MapMessageAnyone(MessageAnyoneConversationItemDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new MessageAnyoneMessage
            {
                SenderType = ParticipantTypeResolver.Resolve(source.SenderType),
                ConversationId = source.ConversationId,
                IsYou = source.IsMyMessage,
                MessageId = source.MessageId,
                SenderId = source.SenderId,
                SenderName = source.SenderName,
                SenderRole = source.SenderRole,
                SenderTitle = source.SenderTitle,
                MessageContent = string.IsNullOrWhiteSpace(source.Content) ? null : source.Content,
                Timestamp = UtcDateTimeResolver.Resolve(source.DateSent),
            };
        }

        /// <summary>
        /// Facility and patient are mapped through their own overloads, so a null facility or
        /// patient yields a null property instead of an exception.
        /// </summary>
        public static MessageAnyoneConversation MapMessageAnyone(MessageAnyoneConversationDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new MessageAnyoneConversation
            {
                CreatorId = source.CreatorId,
                CreatorName = source.CreatorName,
                CreatorRole = source.CreatorRole,
                CreatorTitle = source.CreatorTitle,
                Facility = Map(source.Facility),
                Patient = PatientProfile.Map(source.Patient),
                Subject = source.Subject,
                ConversationId = source.ConversationId,
                Participants = source.Participants == null ? new System.Collections.Generic.List<ConversationMember>() : source.Participants.Select(a => Map(a)).ToList(),
            };
        }

        /// <summary>
        /// Sets only Name, Id and ParticipantType; the other ConversationMember fields, such as
        /// StaffId or DND, keep their defaults.
        /// </summary>
        public static ConversationMember Map(MessageAnyoneConversationParticipantDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new ConversationMember
            {
                Name = source.Name,
                Id = source.ParticipantId,
                ParticipantType = ParticipantTypeResolver.Resolve(source.ParticipantType),
            };
        }

        /// <summary>
        /// Total is copied as sent and is not recomputed from the message list, so it can differ
        /// from Messages.Count, for example when the page holds 20 of 57 messages.
        /// </summary>
        public static MessageAnyoneConversationMessage MapMessageAnyone(MessageAnyoneConversationMessageDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new MessageAnyoneConversationMessage
            {
                Messages = source.Messages == null ? new System.Collections.Generic.List<MessageAnyoneMessage>() : source.Messages.Select(a => MapMessageAnyone(a)).ToList(),
                Total = source.Total,
            };
        }

        /// <summary>
        /// Straight field copy of the facility contact details, with no conversion applied.
        /// </summary>
        public static MessageAnyoneFacility Map(WelneRa.Api.Contract.Models.MessageAnyone.FacilityDto source)
        {
            if (source == null)
            {
                return null;
            }

            return new MessageAnyoneFacility
            {
                Address = source.Address,
                Name = source.Name,
                PhoneNumber = source.PhoneNumber,
                Website = source.Website,
            };
        }

        /// <summary>
        /// Recipients and TeamIds are copied into new lists with ToList, so later changes to the
        /// command's collections do not reach the DTO, and null collections are sent as empty
        /// lists.
        /// </summary>
        public static CreateConversationCommandDto Map(CreatePatientConversationCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new CreateConversationCommandDto 
            { 
            Device = platform,
            IssueId = source.IssueId,
            PatientId = source.PatientId,
            Recipients = source.Recipients == null ? new System.Collections.Generic.List<string>() : source.Recipients.ToList(),
            Subject = source.Subject, 
            TeamIds = source.TeamIds == null ? new System.Collections.Generic.List<System.Guid>() : source.TeamIds.ToList(),
            UserId = source.UserId,
            OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// Reuses the send-direct-message DTO to start a direct conversation; no ThreadId is
        /// assigned, so it keeps the DTO's default.
        /// </summary>
        public static SendDirectMessageCommandDto Map(CreateDirectMessageConversationCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new SendDirectMessageCommandDto 
            { 
            Content = source.Content,
            Device = platform,
            Priority = ApiDirectMessagePriorityResolver.Resolve(source.Priority),
            UserId = source.UserId,
            OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// Each participant is converted by the outgoing participant overload, so every element's
        /// type goes through ParticipantTypeDtoResolver; only OriginatingUserId receives the user
        /// id.
        /// </summary>
        public static CreateMessageAnyoneConversationCommandDto Map(CreateMessageAnyoneConversationCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new CreateMessageAnyoneConversationCommandDto
            {
                Content = source.Content,
                Device = platform,
                Participants = source.Participants == null ? new System.Collections.Generic.List<MessageAnyoneParticipantDto>() : source.Participants.Select(a => Map(a)).ToList(),
                Subject = source.Subject,
                OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// The multimedia DTO carries no content; this overload and the next one differ only in
        /// which priority resolver they use, the patient-message one here.
        /// </summary>
        public static SendMultiMediaMessageCommandDto Map(SendPatientMultimediaCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new SendMultiMediaMessageCommandDto
            {
                ConversationId = source.ConversationId,
                Device = platform,
                Priority = ApiPatientMessagePriorityResolver.Resolve(source.Priority),
                UserId = source.UserId,
                OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// Direct-message variant of the multimedia command, with priority converted by the
        /// direct-message resolver.
        /// </summary>
        public static SendMultiMediaMessageCommandDto Map(SendDirectMessageMultimediaCommand source)
        {
            if (source == null)
            {
                return null;
            }

            return new SendMultiMediaMessageCommandDto
            {
                ConversationId = source.ConversationId,
                Device = platform,
                Priority = ApiDirectMessagePriorityResolver.Resolve(source.Priority),
                UserId = source.UserId,
                OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// UserId starts as the event's own UserId, and the DND-related branches below may replace
        /// it with the value parsed from the event payload.
        /// </summary>
        public static ConversationEvent Map(ConversationItemDto.Event source)
        {
            if (source == null)
            {
                return null;
            }

            var ce = new ConversationEvent
            {
                ConversationEventType = ConversationEventTypeResolver.Resolve(source.ConversationEventType),
                UserId = source.UserId
            };

            // For user-added and DND-change events, the text, affected user and DND flag are
            // parsed from Content together with the string form of EventData; EventData must be
            // non-null here, since ToString is called on it.
            if (source.ConversationEventType == WelneRa.Api.Contract.Enums.ConversationEventTypeDto.UserAddedToConversation || source.ConversationEventType == WelneRa.Api.Contract.Enums.ConversationEventTypeDto.UserDNDStateChanged)
            {
                var res = DNDMessageResolver.Resolve(source.Content, source.EventData.ToString());
                ce.MessageContent = res.MessageContent;
                ce.UserId = res.UserId;
                ce.DND = res.DND;
            }
            else if (source.ConversationEventType == WelneRa.Api.Contract.Enums.ConversationEventTypeDto.ParticipantAdded)
            {
                // Participant-added events use a separate resolver method, but their result fills
                // the same three properties.
                var res = DNDMessageResolver.ResolveAddedParticpantEvent(source.Content, source.EventData.ToString());
                ce.MessageContent = res.MessageContent;
                ce.UserId = res.UserId;
                ce.DND = res.DND;
            }
            else if (source.ConversationEventType == WelneRa.Api.Contract.Enums.ConversationEventTypeDto.ParticipantRemoved)
            {
                // Removal events keep the source UserId and leave DND unset; only whitespace-only
                // content is turned into null.
                ce.MessageContent = string.IsNullOrWhiteSpace(source.Content) ? null : source.Content;
            }
            else
            {
                // Every other event type is treated the same as a removal event.
                ce.MessageContent = string.IsNullOrWhiteSpace(source.Content) ? null : source.Content;
            }

            // Timestamps are set after the branches, so every event type receives them no matter
            // which path it took.
            ce.Timestamp = UtcDateTimeResolver.Resolve(source.Timestamp);
            ce.TimestampUTC = source.TimestampUTC;
            ce.TimeStampString = source.TimestampString;

            return ce;
        }
    }
}
