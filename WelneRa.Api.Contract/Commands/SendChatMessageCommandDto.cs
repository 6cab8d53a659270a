/*
 * Request data for posting content with a priority into an existing conversation, naming the
 * sending user and device.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class SendChatMessageCommandDto : BaseCommandDto
    {
        public Guid ConversationId { get; set; }
        public Guid UserId { get; set; }
        public string Content { get; set; }
        public MessagePriorityDto Priority { get; set; }
        public string Device { get; set; }
    }
}
