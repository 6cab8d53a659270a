/*
 * Extends the conversation summary with conversation and message ids and last-sender details.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;

    using WelneRa.Api.Contract.Enums;

    public class MessageAnyoneConversationUpdatedDto : ConversationDto
    {
        /// <summary>
        /// Nothing here keeps ConversationId equal to the inherited Id.
        /// </summary>
        public Guid ConversationId { get; set; }

        public Guid MessageId { get; set; }

        public string LastChatMessageSenderFirstName { get; set; }

        public string LastChatMessageSenderLastName { get; set; }

        public bool CurrentUserIsSender { get; set; }

        public override ConversationSummaryTypeDto ConversationSummaryType
        {
            // Always returns MessageAnyone; a value set through the inherited setter is stored but
            // never read back by this getter.
            get { return ConversationSummaryTypeDto.MessageAnyone; }
        }
    }
}
