/*
 * Multimedia send command for a direct conversation, adding a DirectMessagePriority to the
 * inherited ConversationId and UserId.
 */
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Models.Commands
{
    public class SendDirectMessageMultimediaCommand : SendMultimediaCommandBase
    {
        public DirectMessagePriority Priority { get; set; }
    }
}
