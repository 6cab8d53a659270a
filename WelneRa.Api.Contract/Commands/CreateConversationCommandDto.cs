/*
 * Payload for a new conversation with an Id generated in the constructor, naming the patient,
 * subject, creating user, recipients, optional issue, first-contact priority, device and team ids.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class CreateConversationCommandDto : BaseCommandDto
    {
        public CreateConversationCommandDto()
        {
            Id = Guid.NewGuid();
        }
        public Guid Id { get; private set; }
        public Guid PatientId { get; set; }
        public string ExternalId { get; set; }
        public string Subject { get; set; }
        public Guid UserId { get; set; }
        /// <summary>
        /// Recipients are strings while TeamIds are Guids, and both lists start null.
        /// </summary>
        public IList<string> Recipients { get; set; }
        /// <summary>
        /// Nullable, so a conversation may carry no issue id at all.
        /// </summary>
        public Guid? IssueId { get; set; }
        public MessagePriorityDto FirstContactMessagePriority { get; set; }
        public string Device { get; set; }
        public IList<Guid> TeamIds { get; set; }
    }
}
