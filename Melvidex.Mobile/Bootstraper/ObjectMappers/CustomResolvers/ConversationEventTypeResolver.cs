/*
 * Converts a contract conversation event type to the app's enum, leaving all mapping rules to
 * ConversationEventTypeHelper.ConvertDto.
 */
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Services.Helpers;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
    public static class ConversationEventTypeResolver
    {
        public static ConversationEventType Resolve(ConversationEventTypeDto sourceMember)
        {
            return ConversationEventTypeHelper.ConvertDto(sourceMember);
        }
    }
}
