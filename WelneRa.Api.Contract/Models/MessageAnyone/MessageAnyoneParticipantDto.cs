/*
 * Pairs a participant's id with its type, both plain settable properties.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.MessageAnyone
{
    public class MessageAnyoneParticipantDto
    {
        public Guid ParticipantId { get; set; }
        public ParticipantTypeDto ParticipantType { get; set; }
    }
}
