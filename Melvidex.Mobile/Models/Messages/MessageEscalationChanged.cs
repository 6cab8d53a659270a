/*
 * Reports whether the conversation with the given id is escalated.
 */
using System;

namespace Melvidex.Mobile.Models.Messages
{
    public class MessageEscalationChanged
    {
        public Guid ConversationId { get; set; }
        public bool IsEscalated { get; set; }
    }
}
