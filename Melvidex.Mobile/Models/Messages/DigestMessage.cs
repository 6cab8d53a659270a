/*
 * Patient message extended with a conversation type, a free-form type string, a flagged state and
 * a device string.
 */
using Melvidex.Mobile.Models.PatientCensus;

namespace Melvidex.Mobile.Models.Messages
{
    public class DigestMessage : PatientMessage
    {
        public ConversationType ConversationType { get; set; }
        public string Type { get; set; }
        public bool IsFlagged { get; set; }
        public string Device { get; set; }
    }
}
