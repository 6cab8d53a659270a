/*
 * Converts API contract objects and the SignalR connection state into the mobile app's
 * message-list models: patient, direct, message-anyone and alert summaries, plus escalation
 * changes. Each static method stands alone, returns null for null input and otherwise builds a new
 * model in one object initializer. Enum, priority and date conversions go to CustomResolvers,
 * TypeConverters or AlertPriorityHelper, and sender names go through FormatLastSender. C# cannot
 * overload on return type alone, so methods that take the same DTO but build different summary
 * kinds have distinct names, and the caller picks the kind. No state is shared and the calls can
 * come in any order.
 */
using System.Linq;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Services.Helpers;
using ConnectionState = Microsoft.AspNet.SignalR.Client.ConnectionState;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles
{
	public class ConversationSummaryProfile
    {
		/// <summary>
		/// Delegates the whole conversion to TypeConverters.ConnectionStateConverter, so it sits
		/// beside the other Map overloads with no logic of its own.
		/// </summary>
		public static HubConnectionStatus Map(ConnectionState source)
        {
            return TypeConverters.ConnectionStateConverter.Convert(source);
        }

		/// <summary>
		/// Null in gives null out; otherwise only the conversation id and the escalation flag are
		/// carried over.
		/// </summary>
		public static MessageEscalationChanged Map(ConversationEscalationChangedDto source)
        {
            if (source == null) return null;
            return new MessageEscalationChanged
            {
                ConversationId = source.ConversationId,
                IsEscalated = source.IsEscalated
            };
        }

        /// <summary>
        /// Builds a patient row from a conversation update: the last sender becomes initial plus
        /// last name, and priority and escalation go through their resolvers. Title gets the "pt. "
        /// prefix only when PatientName is non-null, so "Zed" gives "pt. Zed", null gives "" and an
        /// empty name gives "pt. ".
        /// </summary>
        public static PatientMessageSummary MapPatient(ConversationUpdatedDto source)
        {
            if (source == null) return null;
            return new PatientMessageSummary
            {
                ConversationId = source.Id,
                LastSender = FormatLastSender(source.LastChatMessageSenderFirstName, source.LastChatMessageSenderLastName),
                LastSenderMessageSummary = source.LastChatMessageContent,
                MessagePriority = CustomResolvers.MessagePriorityResolver.Resolve(source.HighestMessagePriority),
                MessageState = CustomResolvers.MessageStateResolver.Resolve(source.IsEscalated),
                Subject = source.Subject,
                PriorityRank = source.PriorityRank,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.LastActivityOn),
                Title = source.PatientName != null ? "pt. " + source.PatientName : "",
                Unread = source.HasNewActivity
            };
        }

        /// <summary>
        /// Title lists every participant through FormatLastSender, joined by ", ": participants
        /// (Xy, Zed) and (null, Ray) give "X. Zed, Ray". A null list gives "". Priority uses
        /// DirectMessagePriorityResolver, not the MessagePriorityResolver used for patient rows.
        /// </summary>
        public static DirectMessageSummary MapDirect(ConversationUpdatedDto source)
        {
            if (source == null) return null;
            return new DirectMessageSummary
            {
                Priority = CustomResolvers.DirectMessagePriorityResolver.Resolve(source.HighestMessagePriority),
                Summary = source.LastChatMessageContent,
                ConversationId= source.Id,
                PriorityRank = source.PriorityRank,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.LastActivityOn),
                TimeStampString = source.LastActivityOnString,
                Title = source.Participants == null ? "" : string.Join(", ", source.Participants.Select(p => FormatLastSender(p.FirstName, p.LastName))),
                Unread = source.HasNewActivity
            };
        }

        /// <summary>
        /// Unlike the patient mapping, the title is the bare patient name with no prefix, and the
        /// id is read from ConversationId, not Id.
        /// </summary>
        public static MessageAnyoneMessageSummary MapMessageAnyone(MessageAnyoneConversationUpdatedDto source)
        {
            if (source == null) return null;
            return new MessageAnyoneMessageSummary
            {
                LastSender = FormatLastSender(source.LastChatMessageSenderFirstName, source.LastChatMessageSenderLastName),
                LastSenderMessageSummary = source.LastChatMessageContent,
                Subject = source.Subject,
                ConversationId = source.ConversationId,
                PriorityRank = source.PriorityRank,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.LastActivityOn),
                TimeStampString = source.LastActivityOnString,
                Title = source.PatientName != null ? source.PatientName : "",
                Unread = source.HasNewActivity
            };
        }
        /// <summary>
        /// Same shaping as the update-based MapPatient, but the sender names come from
        /// LastMessageSenderFirstName/LastName, and LastActivityOnString is also copied to
        /// TimeStampString.
        /// </summary>
        public static PatientMessageSummary MapPatient(ConversationSummaryDto source)
        {
            if (source == null) return null;
            return new PatientMessageSummary
            {
                LastSender = FormatLastSender(source.LastMessageSenderFirstName, source.LastMessageSenderLastName),
                LastSenderMessageSummary = source.LastChatMessageContent,
                MessagePriority = CustomResolvers.MessagePriorityResolver.Resolve(source.HighestMessagePriority),
                MessageState = CustomResolvers.MessageStateResolver.Resolve(source.IsEscalated),
                Subject = source.Subject,
                ConversationId = source.Id,
                PriorityRank = source.PriorityRank,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.LastActivityOn),
                TimeStampString = source.LastActivityOnString,
                Title = source.PatientName != null ? "pt. " + source.PatientName : "",
                Unread = source.HasNewActivity
            };
        }

        /// <summary>
        /// Mirrors MapDirect for ConversationUpdatedDto field by field; change title or priority
        /// handling in both together so both sources render the same row.
        /// </summary>
        public static DirectMessageSummary MapDirect(ConversationSummaryDto source)
        {
            if (source == null) return null;
            return new DirectMessageSummary
            {
                Priority = CustomResolvers.DirectMessagePriorityResolver.Resolve(source.HighestMessagePriority),
                Summary = source.LastChatMessageContent,
                ConversationId = source.Id,
                PriorityRank = source.PriorityRank,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.LastActivityOn),
                TimeStampString = source.LastActivityOnString,
                Title = source.Participants == null ? "" : string.Join(", ", source.Participants.Select(p => FormatLastSender(p.FirstName, p.LastName))),
                Unread = source.HasNewActivity
            };
        }

        /// <summary>
        /// Alert type comes from AlertCodeType through AlertTypeResolver. The template name becomes
        /// the title as-is, with no "ALERT" prefix and no null substitution.
        /// </summary>
        public static AlertMessageSummary MapAlert(ConversationSummaryDto source)
        {
            if (source == null) return null;
            return new AlertMessageSummary
            {
                AlertType = CustomResolvers.AlertTypeResolver.Resolve(source.AlertCodeType),
                Summary = source.AlertShortMessage,
                ConversationId = source.Id,
                PriorityRank = source.PriorityRank,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.LastActivityOn),
                TimeStampString = source.LastActivityOnString,
                Title = source.AlertCodeTemplateName,
                Unread = source.HasNewActivity
            };
        }

        /// <summary>
        /// Alert type goes through AlertPriorityHelper.ConvertPriority and the timestamp is copied
        /// without UtcDateTimeResolver. PriorityRank and Unread keep their defaults. Title is
        /// "ALERT" when the template name is null, otherwise "ALERT: " plus the name.
        /// </summary>
        public static AlertMessageSummary MapAlert(AlertReadModelDto source)
        {
            if (source == null) return null;
            return new AlertMessageSummary
            {
                AlertType = AlertPriorityHelper.ConvertPriority(source.CodeType),
                ConversationId = source.AlertId,
                Summary = source.ShortMessage,
                Timestamp = source.CreatedTimeStamp,
                TimeStampString = source.CreatedTimeStampString,
                Title = source.CodeTemplateName  == null ? "ALERT" : $"ALERT: {source.CodeTemplateName}"
            };
        }

        /// <summary>
        /// Unread is true while DateReceived has no value and turns false once it is set. Title
        /// follows the same "ALERT"/"ALERT: " rule as the read-model overload.
        /// </summary>
        public static AlertMessageSummary Map(Models.Alerts.Alert source)
        {
            if (source == null) return null;
            return new AlertMessageSummary
            {
                AlertType = source.AlertType,
                Summary = source.ShortDescription,
                ConversationId = source.Id,
                PriorityRank = source.PriorityRank,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.DateCreated),
                TimeStampString = source.DateCreatedString,
                Title = source.Title == null ? "ALERT" : "ALERT: " + source.Title,
                Unread = !source.DateReceived.HasValue
            };
        }

        /// <summary>
        /// Title is the template name or "" when null, with no "ALERT" prefix. Unread holds while
        /// ReceivedTimeStamp has no value.
        /// </summary>
        public static AlertMessageSummary Map(AlertListItemReadModelDto source)
        {
            if (source == null) return null;
            return new AlertMessageSummary
            {
                AlertType = CustomResolvers.AlertTypeResolver.Resolve(source.CodeType),
                Summary = source.ShortMessage,
                ConversationId = source.AlertId,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.CreatedTimeStamp),
                TimeStampString = source.CreatedTimeStampString,
                Title = source.CodeTemplateName  == null ? "" : source.CodeTemplateName,
                Unread = !source.ReceivedTimeStamp.HasValue
            };
        }

        public static MessageAnyoneMessageSummary MapMessageAnyone(ConversationSummaryDto source)
        {
            if (source == null) return null;
            return new MessageAnyoneMessageSummary
            {
                LastSender = FormatLastSender(source.LastMessageSenderFirstName, source.LastMessageSenderLastName),
                LastSenderMessageSummary = source.LastChatMessageContent,
                Subject = source.Subject,
                Title = source.PatientName ?? "",
                ConversationId = source.Id,
                PriorityRank = source.PriorityRank,
                Timestamp = CustomResolvers.UtcDateTimeResolver.Resolve(source.LastActivityOn),
                TimeStampString = source.LastActivityOnString,
                Unread = source.HasNewActivity
            };
        }

        /// <summary>
        /// Shortens a name to initial plus last name: ("Xy", "Zed") gives "X. Zed", (null, "Zed")
        /// gives "Zed" and (" ", null) gives "".
        /// </summary>
        public static string FormatLastSender(string firstname, string lastname)
        {
            // Replacing a null last name with "" means the result is never null.
            if (lastname == null) lastname = "";
            // The IsNullOrWhiteSpace check means Substring(0, 1) only runs on a non-empty string,
            // and a blank first name counts as absent. Leading spaces are not trimmed, so the
            // initial is the first character as given.
            string firstinitial = string.IsNullOrWhiteSpace(firstname) ? "" : firstname.Substring(0, 1);
            // With no initial the bare last name is returned, so no stray ". " is added.
            return firstinitial.Length > 0 ? string.Format("{0}. {1}", firstinitial, lastname) : lastname;
        }
    }
}
