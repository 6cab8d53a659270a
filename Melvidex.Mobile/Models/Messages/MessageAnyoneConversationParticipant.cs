/*
 * Links a participant to a conversation by id, with the participant's name and ParticipantType.
 */
using System;
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Models.Messages
{
    public class MessageAnyoneConversationParticipant
    {
        public Guid ConversationId { get; set; }
        public string Name { get; set; }
        public Guid ParticipantId { get; set; }
        public ParticipantType ParticipantType { get; set; }
    }
}
