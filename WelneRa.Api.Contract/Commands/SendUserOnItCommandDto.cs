/*
 * Request data with a conversation id, user id, message text and device, plus BaseCommandDto's
 * members.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class SendUserOnItCommandDto : BaseCommandDto
    {
        public Guid ConversationId { get; set; }
        public Guid UserId { get; set; }
        public string Message { get; set; }
        public string Device { get; set; }
    }
}
