/*
 * Request data for a conversation tied to a patient Guid, with an optional IssueId, a subject and
 * team Guids. Its recipients are strings, unlike the Guid lists in other commands.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Commands
{
    public class CreatePatientConversationCommand : CommandBase
    {
        public Guid PatientId { get; set; }
        public Guid? IssueId { get; set; }
        public List<String> Recipients { get; set; }
        public string Subject { get; set; }
        public List<Guid> TeamIds { get; set; }
    }
}
