/*
 * Command for posting into a direct conversation. It carries a DirectMessagePriority and the Ids
 * of the conversation's members.
 */
using Melvidex.Mobile.Models.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvidex.Mobile.Models.Commands
{
    public class SendDirectMessageCommand : SendMessageCommandBase
    {
        public DirectMessagePriority Priority { get; set; }
        public IList<Guid> ParticipantIds { get; set; }

        /// <summary>
        /// Projects each member's Id into ParticipantIds in list order, so members A and B give
        /// [A.Id, B.Id], and duplicates are kept. The message is trimmed. A null message throws
        /// NullReferenceException, and a null member list makes Select throw ArgumentNullException.
        /// UserId and Device are not set here.
        /// </summary>
        public static SendDirectMessageCommand Create(
            System.Guid conversationId,
            string message,
            List<ConversationMember> conversationMembers,
            DirectMessagePriority priority)
        {
            return new SendDirectMessageCommand
            {
                Content = message.Trim(),
                Priority = priority,
                ConversationId = conversationId,
                ParticipantIds = conversationMembers.Select(m => m.Id).ToList()
            };
        }
    }
}
