/*
 * Converts message priorities in both directions between the API enum and the app's DTO enum,
 * pairing the seven listed members one to one by name. The two Resolve overloads are told apart by
 * argument type, so both directions share one method name. A value without a listed case, such as
 * an integer cast to the enum, throws NotImplementedException instead of falling back to a
 * default.
 */
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Models.Messages;
using System;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
    public static class ApiPatientMessagePriorityResolver
    {
        public static MessagePriorityDto Resolve(MessagePriority sourceMember)
        {
            switch (sourceMember)
            {
                case MessagePriority.ASAP:
                    return MessagePriorityDto.ASAP;
                case MessagePriority.AYC:
                    return MessagePriorityDto.AYC;
                case MessagePriority.Decline:
                    return MessagePriorityDto.Decline;
                case MessagePriority.FYI:
                    return MessagePriorityDto.FYI;
                case MessagePriority.OnIt:
                    return MessagePriorityDto.OnIt;
                case MessagePriority.STAT:
                    return MessagePriorityDto.STAT;
                case MessagePriority.None:
                    return MessagePriorityDto.None;
                default:
                    // Adding a member to MessagePriority without adding a case here makes mapping
                    // that member throw.
                    throw new NotImplementedException("MessagePriority enum bad value");
            }
        }

        public static MessagePriority Resolve(MessagePriorityDto sourceMember)
        {
            switch (sourceMember)
            {
                case MessagePriorityDto.ASAP:
                    return MessagePriority.ASAP;
                case MessagePriorityDto.AYC:
                    return MessagePriority.AYC;
                case MessagePriorityDto.Decline:
                    return MessagePriority.Decline;
                case MessagePriorityDto.FYI:
                    return MessagePriority.FYI;
                case MessagePriorityDto.OnIt:
                    return MessagePriority.OnIt;
                case MessagePriorityDto.STAT:
                    return MessagePriority.STAT;
                case MessagePriorityDto.None:
                    return MessagePriority.None;
                default:
                    // Likewise, a new MessagePriorityDto member needs its own case, or mapping it
                    // back throws.
                    throw new NotImplementedException("MessagePriorityDto enum bad value");
            }
        }
    }
}
