/*
 * Defines conversation payloads: a base summary record, subclasses that add last-sender details
 * and an escalation message, an escalation change that carries only a flag, a message page, and
 * the root of a client-system hierarchy.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    using WelneRa.Api.Contract.Enums;

    public class ConversationDto
    {
        public System.Guid Id { get; set; }

        public string PatientName { get; set; }

        public string Location { get; set; }

        public string Subject { get; set; }

        public System.DateTime LastActivityOn { get; set; }

        public string LastActivityOnString { get; set; }

        public bool HasNewActivity { get; set; }

        public string LastChatMessageContent { get; set; }

        public string Sex { get; set; }

        public bool IsEscalated { get; set; }

        public bool IsVIP { get; set; }

        /// <summary>
        /// Virtual so subclasses can fix the summary type; MessageAnyoneConversationUpdatedDto
        /// overrides only the getter.
        /// </summary>
        public virtual ConversationSummaryTypeDto ConversationSummaryType { get; set; }

        public IEnumerable<ParticipantReadModelDto> Participants { get; set; }

        public string Recipients { get; set; }

        public string HighestMessagePriority { get; set; }

        public int NewActivityCount { get; set; }

        public string LastMessagePriority { get; set; }

        public System.Guid CurrentUserId { get; set; }

        public int PriorityRank { get; set; }
    }

    /// <summary>
    /// Adds last-sender names and identity; CurrentUserIsSender is stored and is not computed from
    /// SenderId and CurrentUserId.
    /// </summary>
    public class ConversationUpdatedDto : ConversationDto
    {
        public string LastChatMessageSenderFirstName { get; set; }

        public string LastChatMessageSenderLastName { get; set; }

        public bool CurrentUserIsSender { get; set; }

        public System.Guid SenderId { get; set; }

        public bool IsPatientConversation { get; set; }
    }
    /// <summary>
    /// Adds the message content text to the updated conversation payload.
    /// </summary>
    public class ConversationEscalationWithNoMoreStepsDto : ConversationUpdatedDto
    {
        public string MessageContent { get; set; }
    }

    /// <summary>
    /// Carries only the conversation id and the new escalation flag, without the rest of the
    /// summary.
    /// </summary>
    public class ConversationEscalationChangedDto
    {
        public System.Guid ConversationId { get; set; }

        public bool IsEscalated { get; set; }
    }

    public class ConversationMessagesDto
    {
        /// <summary>
        /// Total is set apart from Messages, and nothing here ties it to the number of items in
        /// Messages.
        /// </summary>
        public int Total { get; set; }

        public IEnumerable<ConversationItemDto> Messages { get; set; }
    }

    /// <summary>
    /// Roots the client system, campus, facility, floor and unit hierarchy, held in public fields.
    /// </summary>
    public class ClientSystemDto
    {
        public string ClientSystemName;

        public IEnumerable<CampusDto> Campuses;
    }
}
