/*
 * Shared base for multimedia commands, adding a target ConversationId to the inherited UserId.
 */
using System;

namespace Melvidex.Mobile.Models.Commands
{
    public abstract class SendMultimediaCommandBase : CommandBase
    {
        public Guid ConversationId { get; set; }
    }
}
