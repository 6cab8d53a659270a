/*
 * Text-message command built from a conversation Guid and message text.
 */
using System;

namespace Melvidex.Mobile.Models.Commands
{
    public class SendOnItCommand : SendMessageCommandBase
    {
        /// <summary>
        /// Stores the message exactly as passed, without trimming, so surrounding whitespace and a
        /// null value both pass through unchanged.
        /// </summary>
        public static SendOnItCommand Create(Guid conversationId, string message)
        {
            return new SendOnItCommand
            {
                ConversationId = conversationId,
                Content = message
            };
        }
    }
}
