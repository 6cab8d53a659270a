/*
 * Carries the id of the conversation named by a push notification.
 */
using System;

namespace Melvidex.Mobile.Models.Messages
{
    public class PushNotificationConversation
    {
        public Guid ConversationId { get; set; }
    }
}
