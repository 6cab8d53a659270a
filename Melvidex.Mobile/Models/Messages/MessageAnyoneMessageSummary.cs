/*
 * Summary row for a message-anyone conversation, showing its subject and the last sender and
 * message. It is built from a last-message DTO.
 */
using WelneRa.Api.Contract.Models.MessageAnyone;

namespace Melvidex.Mobile.Models.Messages
{
    public class MessageAnyoneMessageSummary : MessageSummary
    {
        /// <summary>
        /// Maps the DTO fields onto the summary: the patient name becomes Title, the sender and
        /// content become the last-sender fields, and DateSent becomes Timestamp. Interpolating a
        /// null PatientName yields an empty Title rather than null.
        /// </summary>
        public static MessageAnyoneMessageSummary Create(MessageAnyoneLastMessageDto dto)
        {
            return new MessageAnyoneMessageSummary()
            {
                Subject = dto.Subject,
                ConversationId = dto.ConversationId,
                Title = $"{dto.PatientName}",
                LastSender = dto.SenderName,
                LastSenderMessageSummary = dto.MessageContent,
                Timestamp = dto.DateSent
            };
        }

        public string Subject { get; set; }
        public string LastSender { get; set; }
        public string LastSenderMessageSummary { get; set; }

    }
}
