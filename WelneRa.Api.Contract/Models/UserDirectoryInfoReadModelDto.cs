/*
 * Holds one user's directory entry: identity, contact details, team, role and tag memberships, the
 * two disable flags, do-not-disturb state and a device token count. Three read-only properties
 * (CompositeId, Disabled, IsUserWebOnly) have no stored value and are recomputed from the settable
 * properties on every read.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Models.Teams;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserDirectoryInfoReadModelDto
    {
        /// <summary>
        /// Joins Id, FirstName with spaces and apostrophes removed, and StaffId with underscores. A
        /// null FirstName becomes empty, so Id g, FirstName "Ann O'Neil", StaffId "42" gives
        /// "g_AnnONeil_42".
        /// </summary>
        public string CompositeId => Id.ToString() + "_" + (FirstName ?? "").Replace(" ", "").Replace("'", "") + "_" + StaffId;
        public Guid Id { get; set; }

        public string StaffId { get; set; }
        
        public string Name { get; set; }
        
        public string FirstName { get; set; }
        
        public string LastName { get; set; }
        
        public string Title { get; set; }
        
        public string Email { get; set; }
        
        public string Phone { get; set; }
        
        public string OfficePhone { get; set; }
        
        public string Pager { get; set; }
        
        public DateTime LastModified { get; set; }
        
        public DateTime? UserLastSeenTimestamp { get; set; }

        public IEnumerable<TeamReadModelDto> UserTeams { get; set; }

        public IEnumerable<RoleUserMembershipReadModelDto> UserRoles { get; set; }

        public IEnumerable<UserTagReadModelDto> Tags { get; set; }

        public bool DisabledFromAd { get; set; }

        public bool DisabledFromMelvidex { get; set; }

        /// <summary>
        /// True if either source has disabled the user.
        /// </summary>
        public bool Disabled { get { return DisabledFromAd || DisabledFromMelvidex; } }

        public bool CanCommunicate { get; set; }
        public bool DND { get; set; }

        public DateTime? DNDEndDate { get; set; }

        public int DeviceTokenCount { get; set; }

        /// <summary>
        /// Only a count of exactly zero reads as web-only.
        /// </summary>
        public bool IsUserWebOnly { get { return DeviceTokenCount == 0; } }
    }
}
