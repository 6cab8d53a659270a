/*
 * Builds a conversation member from a message's sender id and sender name, and returns null when
 * no message is given.
 */
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
    public static class ConversationMessageSenderToConversationMemberResolver
    {
        public static ConversationMember Resolve(ConversationItemDto.Message sourceMember)
        {
            if (sourceMember == null)
                return null;

            return new ConversationMember()
            {
                Id = sourceMember.SenderId,
                Name = sourceMember.SenderName
            };
        }
    }
}
