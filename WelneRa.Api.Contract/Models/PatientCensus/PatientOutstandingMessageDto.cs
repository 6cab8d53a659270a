/*
 * One outstanding conversation for a patient: subject, priority, free-text status, originator
 * details, recipients and two UTC timestamps.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class PatientOutstandingMessageDto
    {
        public Guid ConversationId { get; set; }
        public string Subject { get; set; }
        public MessagePriorityDto Priority { get; set; }
        public string Status { get; set; }
        public Guid OriginatorUserId { get; set; }
        public string OriginatorName { get; set; }
        public bool IsOriginatorInDND { get; set; }
        /// <summary>
        /// A display string kept alongside AllRecipients; nothing here keeps the two in step.
        /// </summary>
        public string RecipientText { get; set; }
        public List<OutstandingMessageParticipantDto> AllRecipients { get; set; }
        /// <summary>
        /// The Utc suffix names the intended kind, but DateTime itself does not enforce it.
        /// </summary>
        public DateTime ConversationTimestampUtc { get; set; }
        public DateTime ConversationResponseDatelineUtc { get; set; }
    }
}
