/*
 * Total is set independently of Messages, so it need not equal the number of items.
 */
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Models.MessageAnyone
{
    public class MessageAnyoneConversationMessageDto
    {
        public int Total { get; set; }
        public IEnumerable<MessageAnyoneConversationItemDto> Messages { get; set; }
    }
}
