/*
 * Builds a direct-message list summary from a conversation DTO. Create sets the id, builds the
 * title with FixTitle, then copies summary text, timestamp and converted priority from the first
 * entry in the message list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelneRa.Api.Contract.Models;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Services.Helpers;

namespace Melvidex.Mobile.Models.Messages
{
    public class DirectMessageSummary : MessageSummary
    {
        public static DirectMessageSummary Create(Guid currentUserId, ConversationReadModelDto dto)
        {
            var convo = new DirectMessageSummary {ConversationId = dto.Id};
            convo.FixTitle(currentUserId, dto.Participants);

            // Only the first entry is read. An empty list or a non-message first entry leaves
            // Summary, Timestamp and Priority at their defaults.
            var lastOrDefault = dto.Messages.FirstOrDefault();
            if (lastOrDefault is ConversationItemDto.Message)
            {
                var lastMessage = lastOrDefault as ConversationItemDto.Message;
                convo.Summary = lastMessage.Content;
                convo.Timestamp = lastMessage.Timestamp;

                convo.Priority = DirectMessagePriorityHelper.ConvertPriority(lastMessage.Priority);
            }

            return convo;
        }

        public void FixTitle(Guid currentUserId, IEnumerable<ParticipantReadModelDto> participants)
        {
            // Participants whose UserId matches currentUserId are dropped, so the title lists only
            // the other people, joined by a comma and a space.
            var lastSenders = participants.Where(a => a.UserId != currentUserId)
                .Select(p => ConversationSummaryProfile.FormatLastSender(p.FirstName, p.LastName));

            // Assign title to last senders in message as a comma separated list.
            if (lastSenders.Any())
            {
                this.Title = lastSenders.Aggregate((a, b) => a + ", " + b);
            }
            else
            {
                // The title falls back to an empty string when no other participant remains,
                // because Aggregate throws on an empty sequence.
                this.Title = "";
            }
        }      

        public string Summary { get; set; }        
        public DirectMessagePriority Priority { get; set; }
    }
}
