/*
 * Request data for starting a conversation: subject, first content, participant list and sending
 * device, plus BaseCommandDto's members.
 */
using System.Collections.Generic;
using WelneRa.Api.Contract.Models.MessageAnyone;
namespace WelneRa.Api.Contract.Commands
{
    public class CreateMessageAnyoneConversationCommandDto : BaseCommandDto
    {
        public string Subject { get; set; }
        public string Content { get; set; }
        public IList<MessageAnyoneParticipantDto> Participants { get; set; }
        public string Device { get; set; }
    }
}
