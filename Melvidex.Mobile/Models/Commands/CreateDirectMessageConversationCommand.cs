/*
 * Request data for opening a direct-message conversation: message content, a list of recipient
 * Guids and a DirectMessagePriority, plus the inherited UserId.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Models.Commands
{
    public class CreateDirectMessageConversationCommand : CommandBase
    {
        public string Content { get; set; }
        public List<Guid> Recipients { get; set; }
        public DirectMessagePriority Priority { get; set; }
    }
}
