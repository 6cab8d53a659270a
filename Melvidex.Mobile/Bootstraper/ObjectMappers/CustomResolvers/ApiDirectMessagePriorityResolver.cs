/*
 * Maps a direct-message priority to the message priority DTO: Priority stays Priority, and every
 * other value becomes FYI.
 */
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
    public static class ApiDirectMessagePriorityResolver
    {
        public static MessagePriorityDto Resolve(DirectMessagePriority sourceMember)
        {
            if (sourceMember == DirectMessagePriority.Priority)
                return MessagePriorityDto.Priority;
            else
                return MessagePriorityDto.FYI;
        }
    }
}
