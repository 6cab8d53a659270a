/*
 * Describes one conversation participant for display: identity, a name with an optional title,
 * team and role text, and an avatar image source. Patients get a bundled icon file; other members
 * get a remote avatar whose URL comes from UrlService. The platform service converts the requested
 * 40 dp size to pixels.
 */
using System;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Services;
using Xamarin.Forms;

namespace Melvidex.Mobile.Models.Messages
{
    public class ConversationMember
    {
        public Guid Id { get; set; }
        public string StaffId { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string NameTitle
        {
            get
            {
                // The title is appended after a comma only when it has non-whitespace content,
                // e.g. Name "Jo" and Title "MD" give "Jo, MD"; a blank title returns Name alone.
                if (!string.IsNullOrWhiteSpace(Title))
                {
                    return $"{Name}, {Title}";
                }
                return Name;
            }
        }
        /// <summary>
        /// Team and role are always joined by one space, so a null or empty part leaves a leading
        /// or trailing space.
        /// </summary>
        public string TeamRole => $"{TeamName} {RoleName}";
        public string TeamName { get; set; }
        public string RoleName { get; set; }
        public ParticipantType ParticipantType { get; set; }
        public ImageSource GravatarUri
        {
            get
            {
                if (ParticipantType == ParticipantType.Patient)
                {
                    return ImageSource.FromFile("patient_icon_lg.png");
                }

                // Each read builds a new image source. new Uri throws if the avatar string is not
                // an absolute URI, and the downloaded image is cached for 30 seconds.
                var avatar = UrlService.GetUserAvatar(Id, DependencyService.Get<Contracts.IPlatformService>().ConvertDPToPixels(40));
                return new UriImageSource
                {
                    Uri = new Uri(avatar),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(0, 0, 0, 30)
                };
            }
        }
        public bool UserIsResponsible { get; set; }
        public bool DND { get; set; }
    }
}
