/*
 * Chat message in a message-anyone conversation that also records the sender's ParticipantType.
 */
using System.Collections.Generic;
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Models.Messages
{
    public class MessageAnyoneMessage : Message
    {
        public MessageAnyoneMessage()
        {
            // Starting with an empty list means FormattedReceivedBy returns an empty string until
            // receipts are added.
            ReceivedBy = new List<UserMessageReceived>();
        }

        public ParticipantType SenderType { get; set; }        
    }
}
