/*
 * Defines the shared, storable shape of a conversation recipient, which can be a person, a
 * patient, or a Tag, Team or SubTeam, with fields for each kind. GravatarUri picks the image to
 * show. Patients and the Tag, Team and SubTeam types get a bundled icon. Every other case gets a
 * remote avatar fetched by Id at 40 dp, converted to pixels and cached for 30 seconds.
 */
using System;
using WelneRa.Api.Contract.Models.Teams;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Enum;
using System.Collections.Generic;
using WelneRa.Api.Contract.Models;
using Newtonsoft.Json;
using Melvidex.Mobile.Contracts;
using Xamarin.Forms;

namespace Melvidex.Mobile.Models.User
{
	public abstract class RecipientForConversation : StorableData
    {
		public Guid Id { get; set; }
		public StaffType StaffType { get; set; }
		public string StaffId { get; set; }
		public string Name { get; set; }
        public string FirstName { get; set; }
		public string Title { get; set; }
		public bool DND { get; set; }
        public string EnabledText { get; set; }
        public ImageSource GravatarUri
        {
            get
            {
                // StaffType is checked before Type, so a patient always gets the patient icon
                // whatever its Type string is.
                if (this.StaffType == StaffType.Patient)
                {
                    return ImageSource.FromFile("patient_icon_lg.png");
                }

                string avatarUrl = String.Empty;
                // Type is matched case-sensitively; a null or unknown value skips every case and
                // falls through to the same remote avatar as Recipient.
                switch (Type)
                {
                    case "Recipient":

                        // The requested size is 40 dp, converted to pixels by the platform service
                        // obtained through DependencyService.
                        avatarUrl = Services.UrlService.GetUserAvatar(this.Id, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));

                        // A new UriImageSource is built on every read of the property;
                        // CacheValidity of 0 hours, 0 minutes and 30 seconds keeps a cached
                        // download for 30 seconds.
                        return new UriImageSource()
                        {
                            Uri = new System.Uri(avatarUrl),
                            CachingEnabled = true,
                            CacheValidity = new TimeSpan(0, 0, 30)
                        };
                    case "Tag":
                        return ImageSource.FromFile("tag.png");
                    case "Team":
                        return ImageSource.FromFile("team.png");
                    case "SubTeam":
                        return ImageSource.FromFile("subteam.png");
                }

                // Default image
                avatarUrl = Services.UrlService.GetUserAvatar(this.Id, DependencyService.Get<IPlatformService>().ConvertDPToPixels(40));

                return new UriImageSource()
                {
                    Uri = new System.Uri(avatarUrl),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(0, 0, 30)
                };
            }
        }

        public ICollection<RoleInfoReadModelDto> Roles { get; set; }
		public List<RoleUserMembership> UserRoles { get; set; }
		public List<UserDirectoryTeamModel> UserTeams { get; set; }

        /// <summary>
        /// RolesText is a formatted display value, so it is left out of serialized JSON.
        /// </summary>
        [JsonIgnore]
		public FormattedString RolesText { get; set; }
		public IEnumerable<TagDirectoryReadModel> DirectoryFilteredUsers { get; set; }
        public Guid TeamId { get; set; }
        public int MemberCount { get; set; }
        public string SubTeamName { get; set; }
        public IEnumerable<TeamMemberReadModelDto> TeamMembers { get; set; }
        public IEnumerable<TeamReadModel> Teams { get; set; }
		public int SubTeamCount { get; set; }
		public int TagTeamsCount { get; set; }
		public IEnumerable<TeamMemberReadModel> Members { get; set; }
		public string Type { get; set; }
		public IEnumerable<SubTeamMemberDirectoryReadModel> SubTeamMembers { get; set; }
	}
}
