/*
 * Direct-message conversation with no members beyond the conversation base.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public class DirectMessageConversation : ConversationBase
    {
    }
}
