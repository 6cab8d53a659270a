/*
 * Holds one user's profile: identity, contact fields, created and modified times, the two disable
 * flags, online status, wizard completion date and communication and do-not-disturb flags.
 * CompositeId is its only computed property, rebuilt from Id, FirstName and StaffId on each read.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserInfoReadModelDto
    {
        /// <summary>
        /// The null-conditional calls make a null FirstName or StaffId add nothing instead of
        /// throwing. So Id g with a null FirstName and StaffId "7" gives "g__7", and the two
        /// underscores are always present.
        /// </summary>
        public string CompositeId => Id.ToString() + "_" + FirstName?.Replace(" ", "").Replace("'", "") + "_" + StaffId?.ToString();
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

        public DateTime Created { get; set; }

        public DateTime? UserLastSeenTimestamp { get; set; }

        public bool DisabledFromAd { get; set; }

        public bool DisabledFromMelvidex { get; set; }

        public OnlineStatusDto OnlineStatus { get; set; }

        public DateTime? WizardCompletedDate { get; set; }

        public bool CanCommunicate { get; set; }

        public bool DND { get; set; }
    }
}
