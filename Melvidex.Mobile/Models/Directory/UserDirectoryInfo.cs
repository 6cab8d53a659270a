/*
 * Directory record for a user, with contact details, role memberships, team memberships, tags and
 * availability flags. The constructor starts the three collections empty, so fresh instances can
 * be enumerated or appended to without null checks. A setter can still replace them with null.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Directory
{
    public class UserDirectoryInfo
    {
        public UserDirectoryInfo()
        {
            UserRoles = new List<RoleUserMembership>();
            UserTeams = new List<UserDirectoryTeamModel>();
            Tags = new List<UserTag>();
        }

        /// <summary>
        /// Computed on each read from the two source flags: true when either is set. For example,
        /// DisabledFromAd false and DisabledFromMelvidex true gives true; only both false gives
        /// false.
        /// </summary>
        public bool Disabled
        {
            get
            {
                return DisabledFromAd || DisabledFromMelvidex;
            }
        }

        public bool DisabledFromAd { get; set; }

        public bool DisabledFromMelvidex { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public Guid Id { get; set; }

        public DateTime LastModified { get; set; }

        public string LastName { get; set; }

        public string Name { get; set; }

        public string OfficePhone { get; set; }

        public string Pager { get; set; }

        public string Phone { get; set; }

        public string StaffId { get; set; }

        public string Title { get; set; }

        public DateTime? UserLastSeenTimestamp { get; set; }

        public List<RoleUserMembership> UserRoles { get; set; }

        public List<UserDirectoryTeamModel> UserTeams { get; set; }

        public List<UserTag> Tags { get; set; }

        public bool CanCommunicate { get; set; }

        public bool DND { get; set; }

        public DateTime? DNDEndDate { get; set; }

        public bool IsUserWebOnly { get; set; }
    }
}
