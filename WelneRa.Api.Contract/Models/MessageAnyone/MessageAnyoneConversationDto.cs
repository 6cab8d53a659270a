/*
 * Read model for one conversation: subject, facility, creator identity fields, the patient read
 * model and its participants. Participants is not initialized, so it stays null until assigned.
 */
using System;
using System.Collections.Generic;
namespace WelneRa.Api.Contract.Models.MessageAnyone
{
    public class MessageAnyoneConversationDto
    {
        public Guid ConversationId { get; set; }
        public string Subject { get; set; }
        public FacilityDto Facility { get; set; }
        public Guid CreatorId { get; set; }
        public string CreatorName { get; set; }
        public string CreatorRole { get; set; }
        public string CreatorTitle { get; set; }
        public PatientReadModelDto Patient { get; set; }
        public IEnumerable<MessageAnyoneConversationParticipantDto> Participants { get; set; }
    }
}
