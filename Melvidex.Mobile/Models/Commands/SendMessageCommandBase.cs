/*
 * Shared fields for text-message commands: the target conversation Guid, the message content and a
 * device string, plus the inherited UserId.
 */
using System;

namespace Melvidex.Mobile.Models.Commands
{
    public abstract class SendMessageCommandBase : CommandBase
    {
        public Guid ConversationId { get; set; }
        public string Content { get; set; }
        public string Device { get; set; }
    }
}
