/*
 * One conversation participant, identified by conversation and participant ids, with a participant
 * type and display name.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.MessageAnyone
{
    public class MessageAnyoneConversationParticipantDto
    {
        public Guid ConversationId { get; set; }
        public Guid ParticipantId { get; set; }
        public ParticipantTypeDto ParticipantType { get; set; }
        public string Name { get; set; }
    }
}
