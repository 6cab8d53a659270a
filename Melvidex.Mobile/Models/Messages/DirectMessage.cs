/*
 * Chat message that also carries a direct-message priority.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public class DirectMessage : Message
    {
        public DirectMessagePriority Priority { get; set; }
    }
}
