/*
 * Identifies a message-anyone participant by id and ParticipantType.
 */
using System;
using Melvidex.Mobile.Models.Enum;

namespace Melvidex.Mobile.Models.Messages
{
    public class MessageAnyoneParticipant
    {
        public Guid ParticipantId { get; set; }
        public ParticipantType ParticipantType { get; set; }

        /// <summary>
        /// Formats as id, a colon, then the enum name, e.g. a patient gives "&lt;guid&gt;:Patient".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}:{1}", ParticipantId, ParticipantType);
        }
    }
}
