/*
 * Links one user, by staff ID and user ID, to one role, with the user name, role name, title and
 * DND flag.
 */
using System;
namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class RoleUserDto
    {
        public string StaffId { get; set; }

        public Guid UserId { get; set; }

        public string UserName { get; set; }

        public Guid RoleId { get; set; }

        public string RoleName { get; set; }

        public string Title { get; set; }

        public bool DND { get; set; }
    }
}
