/*
 * A user filling a role on a service, with name, title, role and staff identifier. StaffId is
 * text, not a Guid.
 */
using System;

namespace Melvidex.Mobile.Models.PatientCensus
{
    public class RoleUserModel
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string RoleName { get; set; }
        public string Title { get; set; }
        public Guid RoleId { get; set; }
        public string StaffId { get; set; }
    }
}
