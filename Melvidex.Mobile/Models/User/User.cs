/*
 * Defines the user models. Two recipient subclasses add nothing to the shared recipient shape but
 * their own SQLite table names. Staff is a stored person record, and User is a plain person with
 * StaffType and DND. UserInfo holds a user's admin flags and licenses, and UserPermissionModel
 * holds a permission with its levels. Staff and User build the same cached remote avatar that a
 * recipient gets in its default case.
 */
using System;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Enum;
using Xamarin.Forms;
using WelneRa.Api.Contract.Models.Teams;
using WelneRa.Api.Contract.Models;
using System.Collections.Generic;
using SQLite;
using Newtonsoft.Json;
using System.Linq;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Services;

namespace Melvidex.Mobile.Models.User
{
    /// <summary>
    /// The Table attribute makes sqlite-net keep patient-conversation recipients in their own
    /// table, separate from direct-message recipients even though both have identical columns.
    /// </summary>
    [Table("MelvidexRecipientForPatientConversation")]
	public class RecipientForPatientConversation : RecipientForConversation
	{
	}

    [Table("MelvidexRecipientForDirectMessageConversation")]
    public class RecipientForDirectMessageConversation : RecipientForConversation
    {
    }

	/// <summary>
	/// Staff has User's person fields except StaffType and DND, and is stored in its own SQLite
	/// table.
	/// </summary>
	[Table("MelvidexStaff")]
    public class Staff : StorableData
    {
		public Guid Id { get; set; }
        public string StaffId { get; set; }
		public string Name { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Title { get; set; }
		public string Email { get; set; }
		public string Phone { get; set; }
		public string OfficePhone { get; set; }
		public DateTime LastModified { get; set; }
        public DateTime Created { get; set; }
        public DateTime? UserLastSeenTimestamp { get; set; }

		/// <summary>
		/// Joins Name, Id and Email with spaces; a null Name or Email prints as empty text.
		/// </summary>
		public override string ToString()
		{
			return $"{Name} {Id} {Email}";
		}

        /// <summary>
        /// Built fresh on each read from Id alone, with no patient or type checks, and cached by
        /// the image source for 30 seconds.
        /// </summary>
        public UriImageSource GravatarUri 
        {
            get
            {
                var avatarUrl = Services.UrlService.GetUserAvatar(this.Id, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));
                return new UriImageSource()
                {
                    Uri = new System.Uri(avatarUrl),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(0, 0, 30)
                };
            }
        }
	}

	public class User
	{
		public Guid Id { get; set; }
        public StaffType StaffType { get; set; }
		public string StaffId { get; set; }
		public string Name { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Title { get; set; }
		public string Email { get; set; }
		public string Phone { get; set; }
		public string OfficePhone { get; set; }
		public DateTime LastModified { get; set; }
        public DateTime Created { get; set; }
        public DateTime? UserLastSeenTimestamp { get; set; }
        public bool DND { get; set; }

		/// <summary>
		/// Same format as Staff: Name, Id and Email separated by spaces.
		/// </summary>
		public override string ToString()
		{
            return $"{Name} {Id} {Email}";
		}

        public UriImageSource GravatarUri
        {
            get
            {
                var avatarUrl = Services.UrlService.GetUserAvatar(this.Id, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));
                return new UriImageSource()
                {
                    Uri = new System.Uri(avatarUrl),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(0, 0, 30)
                };
            }
        }
	}

	public class UserInfo : IModel
	{
		public Guid Id { get; set; }
        public string StaffId { get; set; }
        public string Name { get; set; }
        public bool IsSuperAdmin { get; set; }
        public bool IsCareTeamAdmin { get; set; }
        public bool IsTeamManagerAdmin { get; set; }
        public bool CanStartPatientConversation { get; set; }
        public IEnumerable<LicenseType> Licenses { get; set; }
        public bool WizardRequired { get; set; }

	}

	public class UserPermissionModel
    {
		public PermissionCategory Category { get; set; }
		public string Name { get; set; }
		public List<PermissionLevel> Levels { get; set; }

		public override string ToString()
		{
			// A null Levels list prints as empty text instead of throwing; otherwise each level's
			// text is joined with commas and no spaces.
			var levelsString = Levels == null ? "" : string.Join(",", Levels);
			return $"[UserPermissionModel: Category={Category}, Name={Name}, Levels={levelsString}]";
		}
	}
}
