/*
 * One member of a directory team, with names, staff Id, title, user Guid and a TeamRoleDto value.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.Directory
{
    public class UserDirectoryTeamMember
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Always derived from FirstName and LastName joined by one space. string.Format renders
        /// null as empty, so FirstName "Jo" with a null LastName gives "Jo ".
        /// </summary>
        public string Name
        {
            get
            {
                return string.Format("{0} {1}", FirstName, LastName);
            }
        }

        public string StaffId { get; set; }

        public TeamRoleDto TeamRole { get; set; }

        public string Title { get; set; }

        public Guid UserId { get; set; }
    }
}
