/*
 * Builds a patient-conversation list summary whose title is "pt. " followed by the patient name,
 * along with the subject and id. Sender, content, priority and timestamp come from the first entry
 * in the message list, and only when that entry is a message. MessageState is never set here.
 */
using System.Linq;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Services.Helpers;

namespace Melvidex.Mobile.Models.Messages
{
    public class PatientMessageSummary : MessageSummary
    {

        public static PatientMessageSummary Create(ConversationReadModelDto dto)
        {
            var convo = new PatientMessageSummary()
            {
                Subject = dto.Subject,
                ConversationId = dto.Id, 
                Title = $"pt. {dto.Patient.Name}"
            };

            var last = dto.Messages.FirstOrDefault();

            // A missing or non-message first entry returns the summary with only the subject, id
            // and title filled.
            if (last == null) return convo;

            var lastMessage = last as ConversationItemDto.Message;

            if (lastMessage == null) return convo;

            convo.LastSender = lastMessage.SenderName;
            convo.LastSenderMessageSummary = lastMessage.Content;
            convo.MessagePriority = PatientMessagePriorityHelper.ConvertPriority(lastMessage.Priority);
            convo.Timestamp = lastMessage.Timestamp;
            return convo;
        }

        public string Subject { get; set; }
        public string LastSender { get; set; }        
        public string LastSenderMessageSummary { get; set; }        
        public PatientMessageState MessageState { get; set; }
        public MessagePriority MessagePriority { get; set; }
    }
}
