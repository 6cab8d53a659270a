/*
 * Request data for starting a conversation with a subject, initial content and a list of
 * MessageAnyoneParticipant entries, plus the inherited UserId.
 */
using System.Collections.Generic;
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Models.Commands
{
    public class CreateMessageAnyoneConversationCommand : CommandBase
    {
        public string Content { get; set; }
        public string Subject { get; set; }
        public List<MessageAnyoneParticipant> Participants { get; set; }

    }
}
