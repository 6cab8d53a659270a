/*
 * One step of an escalation schedule: a role and a user, each by id and name, an integer level and
 * a DND flag.
 */
using System;

namespace Melvidex.Mobile.Models.Patient
{
    public class EscalationStep
    {
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public int Level { get; set; }
        public bool DND { get; set; }
    }
}
