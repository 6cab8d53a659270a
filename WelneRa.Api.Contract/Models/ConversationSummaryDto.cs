/*
 * Extends the conversation summary with last-sender names, alert details and a deleted flag.
 */
using WelneRa.Api.Contract.Enums;


namespace WelneRa.Api.Contract.Models
{
    public class ConversationSummaryDto : ConversationDto
    {
        public string LastMessageSenderFirstName { get; set; }

        public string LastMessageSenderLastName { get; set; }

        /// <summary>
        /// True whenever PatientName is non-null, so an empty string still counts as a patient
        /// conversation.
        /// </summary>
        public bool IsPatientConversation => this.PatientName != null;

        public string AlertCodeTemplateName { get; set; }

        public string AlertShortMessage { get; set; }

        public CodeTypeDto AlertCodeType { get; set; }

        public bool Deleted { get; set; }
    }
}
