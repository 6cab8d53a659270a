/*
 * Records that a user received a message: the message, the user, the user's name and the time.
 */
using System;

namespace Melvidex.Mobile.Models.User
{
    public class ConversationMessageReceived
    {
        public Guid MessageId { get; set; }

        public Guid UserId { get; set; }

        public DateTime Timestamp { get; set; }

        public string UserName { get; set; }
    }
}
