/*
 * Abstract conversation model shared by the direct, patient and message-anyone conversations: an
 * id plus sequences of participants, read receipts and messages.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Models.Messages
{
    public abstract class ConversationBase
    {
        public Guid ConversationId { get; set; }
        public IEnumerable<ConversationMember> Participants { get; set; }
        /// <summary>
        /// Nothing here initializes these sequences, so they stay null unless a subclass or caller
        /// sets them.
        /// </summary>
        public IEnumerable<UserMessageReceived> ReceivedBy { get; set; }
        public IEnumerable<MessageBase> Messages { get; set; }
    }
}
