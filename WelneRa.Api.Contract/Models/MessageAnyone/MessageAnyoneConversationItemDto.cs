/*
 * One message in a conversation, with its send time, content and sender details. IsMyMessage is a
 * plain flag set by whoever builds the item; nothing here derives it from SenderId.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.MessageAnyone
{
    public class MessageAnyoneConversationItemDto
    {
        public Guid ConversationId { get; set; }
        public Guid MessageId { get; set; }
        public DateTime DateSent { get; set; }
        public string Content { get; set; }
        public Guid SenderId { get; set; }
        public ParticipantTypeDto SenderType { get; set; }
        public string SenderName { get; set; }
        public string SenderTitle { get; set; }
        public string SenderRole { get; set; }
        public bool IsMyMessage { get; set; }
    }
}
