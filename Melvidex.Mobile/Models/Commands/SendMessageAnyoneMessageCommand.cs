/*
 * Command for posting a text message into an existing conversation, carrying no priority field.
 */
using System;

namespace Melvidex.Mobile.Models.Commands
{
    public class SendMessageAnyoneMessageCommand : SendMessageCommandBase
    {
        /// <summary>
        /// Trims the message before storing it, so a null message throws NullReferenceException.
        /// UserId and Device are left for the caller.
        /// </summary>
        public static SendMessageAnyoneMessageCommand Create(Guid conversationId, string message)
        {
            return new SendMessageAnyoneMessageCommand
            {
                Content = message.Trim(),
                ConversationId = conversationId
            };
        }
    }
}
