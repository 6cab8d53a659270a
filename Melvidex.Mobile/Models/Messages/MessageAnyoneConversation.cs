/*
 * Message-anyone conversation that adds creator details, a facility, a subject and patient info to
 * the conversation base.
 */
using System;
using System.Collections.Generic;
using Melvidex.Mobile.Models.Patient;

namespace Melvidex.Mobile.Models.Messages
{
    public class MessageAnyoneConversation : ConversationBase
    {
        /// <summary>
        /// Participants and ReceivedBy start as empty lists, so callers can enumerate them at once;
        /// Messages is left unset.
        /// </summary>
        public MessageAnyoneConversation()
        {
            Participants = new List<ConversationMember>();
            ReceivedBy = new List<UserMessageReceived>();
        }
        public Guid CreatorId { get; set; }
        public string CreatorName { get; set; }
        public string CreatorRole { get; set; }
        public string CreatorTitle { get; set; }
        public MessageAnyoneFacility Facility { get; set; }
        public string Subject { get; set; }
        public PatientInfo Patient { get; set; }
    }
}
