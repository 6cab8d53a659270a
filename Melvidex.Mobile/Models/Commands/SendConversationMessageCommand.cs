/*
 * Command for posting a text message with a MessagePriority to an existing conversation.
 */
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Models.Commands
{
    public class SendConversationMessageCommand : SendMessageCommandBase
    {
        public MessagePriority Priority { get; set; }

        /// <summary>
        /// Trims surrounding whitespace, so "  hi " becomes "hi"; a null message throws
        /// NullReferenceException. UserId and Device stay at their defaults for the caller to fill.
        /// </summary>
        public static SendConversationMessageCommand Create(System.Guid conversationId, string message, MessagePriority priority)
        {
            return new SendConversationMessageCommand
            {
                Content = message.Trim(),
                Priority = priority,
                ConversationId = conversationId
            };
        }
    }
}
