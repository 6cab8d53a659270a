/*
 * Describes one staff member for a directory: identity, names, contact numbers, favorite and
 * online state, disabled flags, sort orders, DND status and two role collections. GetName chooses
 * which stored text to show from FrequentContactSortOrder, and besides that value it reads only
 * Name, Title, FirstName and LastName.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class StaffDirectoryInfoReadModelDto
    {
        /// <summary>
        /// Defaults to the name of RecordTypeDto.Recipient but can still be overwritten.
        /// </summary>
        public string Type { get; set; } = RecordTypeDto.Recipient.ToString();

        public Guid Id { get; set; }

        public string StaffId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string OfficePhone { get; set; }

        public string Pager { get; set; }

        public bool IsFavorite { get; set; }

        public bool IsOnline { get; set; }

        public string Sex { get; set; }

        public string AvatarUrl { get; set; }

        public DateTime Created { get; set; }

        public bool DisabledFromAd { get; set; }

        public bool DisabledFromMelvidex { get; set; }

        public int FrequentContactSortOrder { get; set; }

        public short SortOrder { get; set; }

        public OnlineStatusDto OnlineStatus { get; set; }

        public bool CanCommunicate { get; set; }

        public string StaffType { get; set; }

  
        public bool DND { get; set; }

        public DateTime? DNDEndDate { get; set; }

        public ICollection<RoleInfoReadModelDto> Roles { get; set; }

        public ICollection<RoleInfoReadModelDto> InitialRoles { get; set; }

        /// <summary>
        /// Maps FrequentContactSortOrder to display text. A value of 1 or 2 gives Name and 0 gives
        /// Title. A value of 3 gives Title only when FirstName equals LastName, and every other
        /// case gives an empty string. Example: order 3 with FirstName "A" and LastName "B" returns
        /// "", while order 3 with both set to "A" returns Title.
        /// </summary>
        public string GetName()
        {
            var name = string.Empty;
            if (FrequentContactSortOrder == 1 ||
                FrequentContactSortOrder == 2)
            {
                name = Name;
            }
            else if ((FrequentContactSortOrder == 0 ||
                      FrequentContactSortOrder == 3) &&
                     FirstName == LastName)
            {
                name = Title;
            }
            else if (FrequentContactSortOrder == 0)
            {
                name = Title;
            }

            return name;
        }
    }
}
