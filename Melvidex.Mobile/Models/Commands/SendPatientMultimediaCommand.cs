/*
 * Multimedia send command that adds a MessagePriority and a patient name string to the inherited
 * conversation and user Guids.
 */
using Melvidex.Mobile.Models.Messages;

namespace Melvidex.Mobile.Models.Commands
{
    public class SendPatientMultimediaCommand : SendMultimediaCommandBase
    {
        public MessagePriority Priority { get; set; }
        public string PatientName { get; set; }
    }
}
