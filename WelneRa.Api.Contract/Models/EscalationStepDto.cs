/*
 * Holds one escalation step that names a role and a user at a given level, with a DND flag.
 */
using System;

namespace WelneRa.Api.Contract.Models
{
    public class EscalationStepDto
    {
        public Guid RoleId { get; set; }

        public string RoleName { get; set; }

        public Guid UserId { get; set; }

        public string UserName { get; set; }

        public int Level { get; set; }

        public bool DND { get; set; }
    }
}
