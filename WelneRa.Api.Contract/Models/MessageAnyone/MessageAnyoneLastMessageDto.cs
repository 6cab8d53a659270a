/*
 * Flattened summary of one message with its conversation's subject and patient name, holding
 * sender and patient names as plain strings rather than nested models.
 */
using System;
namespace WelneRa.Api.Contract.Models.MessageAnyone
{
    public class MessageAnyoneLastMessageDto
    {
        public Guid ConversationId { get; set; }
        public Guid MessageId { get; set; }
        public string Subject { get; set; }
        public string PatientName { get; set; }
        public string MessageContent { get; set; }
        public string SenderName { get; set; }
        public DateTime DateSent { get; set; }
    }
}
