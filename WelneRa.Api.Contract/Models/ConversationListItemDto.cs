/*
 * Holds one conversation list entry: subject, patient name, type, the entry's own timestamp and
 * the last message's timestamp.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using WelneRa.Api.Contract.Enums;

    public class ConversationListItemDto
    {
        public Guid ConversationId { get; set; }

        public string Subject { get; set; }

        public DateTime Timestamp { get; set; }
        public DateTime LastConversationMessageTimestamp{ get; set; }

        public string PatientName { get; set; }

        public ConversationTypeDto ConversationType { get; set; }
    }
}
