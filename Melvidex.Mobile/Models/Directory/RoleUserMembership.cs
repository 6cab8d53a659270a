/*
 * Flat record of one user's membership in one role. It holds the user's names, staff Id, title and
 * Guid alongside the role's Guid, name, RoleTypeDto value and type name.
 * UserDirectoryInfo.UserRoles holds a list of these.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.Directory
{
    public class RoleUserMembership
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Name { get; set; }
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public RoleTypeDto RoleType { get; set; }
        public string RoleTypeName { get; set; }
        public string StaffId { get; set; }
        public string Title { get; set; }
        public Guid UserId { get; set; }
    }
}
