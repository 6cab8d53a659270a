/*
 * Describes one conversation that has a pending message: the patient, the user responsible, the
 * subject, when the conversation was created, the priority, the sender's full name and when the
 * message was sent.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class OutstandingMessagesReadModelDto
    {
        public Guid PatientId { get; set; }
        public Guid ConversationId { get; set; }
        public Guid UserResponsibleId { get; set; }
        public string ConversationSubject { get; set; }
        public DateTime ConversationCreatedOn { get; set; }
        public string FullName { get; set; }
        public MessagePriorityDto Priority { get; set; }
        public DateTime MessageSentDateTime { get; set; }
    }
}
