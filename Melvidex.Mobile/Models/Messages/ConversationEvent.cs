/*
 * Conversation-level occurrence carried as a message, with its event type, an optional user id and
 * a DND flag.
 */
using System;
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Models.Messages
{
    public class ConversationEvent : MessageBase
    {        
        public ConversationEventType ConversationEventType { get; set; }

        public Guid? UserId { get; set; }

        public bool DND { get; set; }
    }
}
