/*
 * Read model pairing a conversation id with greeting, short message and auth header texts, plus a
 * facility with name, phone, website and address as plain strings.
 */
using System;
namespace WelneRa.Api.Contract.Models.MessageAnyone
{
    public class ConversationSnapshotDto
    {
        public Guid ConversationId { get; set; }
        public string Greeting { get; set; }
        public string ShortMessage { get; set; }
        public string AuthMessageHeader { get; set; }
        public FacilityDto Facility { get; set; }
    }
    public class FacilityDto
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Website { get; set; }
        public string Address { get; set; }
    }
}
