/*
 * Batch of message-anyone messages together with a separate Total count.
 */
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Messages
{
    public class MessageAnyoneConversationMessage
    {
        public IEnumerable<MessageAnyoneMessage> Messages { get; set; }
        public int Total { get; set; }
    }
}
