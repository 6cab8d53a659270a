/*
 * Request data for adding content to an existing conversation, with the sending device.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class SendMessageAnyoneMessageCommandDto : BaseCommandDto
    {
        public Guid ConversationId { get; set; }
        public string Content { get; set; }
        public string Device { get; set; }
    }
}
