/*
 * Holds the full view of one conversation: subject, optional patient, participants, receipt data,
 * the last seen message and the message items.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.Collections.Generic;
    using WelneRa.Api.Contract.Enums;

    public class ConversationReadModelDto
    {
        public Guid Id { get; set; }

        public string Subject { get; set; }

        public PatientReadModelDto Patient { get; set; }

        public IEnumerable<ParticipantReadModelDto> Participants { get; set; }

        public int ReceiveCount { get; set; }

        public IEnumerable<UserMessageReceivedDto> ReceivedBy { get; set; }

        public Guid? LastMessageSeen { get; set; }

        public IEnumerable<ConversationItemDto> Messages { get; set; }

        public MessagePriorityDto FirstContactMessagePriority { get; set; }

        /// <summary>
        /// Computed on each read and true exactly when Patient is non-null; ConversationSummaryDto
        /// tests PatientName instead.
        /// </summary>
        public bool IsPatientConversation => this.Patient != null;
    }
}
