/*
 * Request data for a message with a priority in a conversation; this class declares no content
 * field.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class SendMultiMediaMessageCommandDto : BaseCommandDto
    {
        public Guid ConversationId { get; set; }
        public Guid UserId { get; set; }
        public MessagePriorityDto Priority { get; set; }
        public string Device { get; set; }
    }
}
