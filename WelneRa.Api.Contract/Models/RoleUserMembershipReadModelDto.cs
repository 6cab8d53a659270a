/*
 * Describes one user's membership in one role, with the user's names, title and DND flag.
 * RoleTypeName is computed, not stored.
 */
using System;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Helpers;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoleUserMembershipReadModelDto
    {
        public Guid RoleId { get; set; }

        public string StaffId { get; set; }

        public Guid UserId { get; set; }

        public RoleTypeDto RoleType { get; set; }

        public string RoleTypeName
        {
            // Gets the EnumHelper mapping for RoleType's integer value and returns its Display
            // text, as RoleItemReadModelDto does.
            get { return EnumHelper.GetMappingByValue<RoleTypeDto>((int)RoleType).Display; }
        }

        /// <summary>
        /// Marked Obsolete, so any use of it raises a build warning.
        /// </summary>
        [Obsolete]
        public string RoleName { get; set; }

        public string Name { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Title { get; set; }

        public bool DND { get; set; }
    }
}
