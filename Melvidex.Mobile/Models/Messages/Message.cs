/*
 * Abstract chat message model that adds sender, conversation, read-receipt and media data to
 * MessageBase, plus display properties that are recomputed on each read. Timestamp text prefers a
 * preset string over formatting Timestamp. The seen-by line joins the names of the receivers. The
 * thumbnail is chosen in order: a fixed text-file icon on the current user's CDN, the media URL
 * with size parameters, or an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Views.Converters;
using Xamarin.Forms;

namespace Melvidex.Mobile.Models.Messages
{
    public abstract class Message : MessageBase
    {
        public string FileName { get; set; }
        public bool IsSelfDNDEnabled { get; set; }
        public bool IsSenderDNDEnabled { get; set; }
        public Guid ConversationId { get; set; }
        public Guid MessageId { get; set; }
        public Guid SenderId { get; set; }
        public string SenderName { get; set; }
        public string SenderRole { get; set; }
        public string SenderTitle { get; set; }
        public string SenderNameTitle
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SenderTitle))
                {
                    return $"{SenderName}, {SenderTitle}";
                }
                return SenderName;
            }
        }
        public List<UserMessageReceived> ReceivedBy { get; set; }
        public virtual string FormattedTimestamp
        {
            get
            {
                // A preset TimeStampString wins; only when it is null or empty is Timestamp
                // formatted by the patient-message converter. Subclasses may override this.
                if (string.IsNullOrEmpty(TimeStampString))
                    return TimestampConverters.PatientMessageFormatTime(Timestamp);
                
                return TimeStampString;
            }
        }
        public bool IsYou { get; set; }
        public string FormattedReceivedBy
        {
            get
            {
                // A null or empty ReceivedBy gives an empty string; otherwise the names are joined
                // in list order, e.g. receivers A and B give "Seen by: A, B".
                if (ReceivedBy == null || !ReceivedBy.Any())
                   return string.Empty;

                return $"Seen by: {string.Join(", ", ReceivedBy.Select(r => r.Name))}";
            }
        }
        public string MediaUrl { get; set; }
        public string MediaThumbnail
        {
            get
            {
                // Text attachments take priority over MediaUrl. A ".txt" extension, compared after
                // lowercasing, maps to a fixed icon path under the CDN URL of the current user,
                // resolved through the dependency container.
                if (!string.IsNullOrEmpty(FileName) && Path.GetExtension(FileName).ToLower().Trim().Equals(".txt"))
                {
                    var cdnUrl = DependencyService.Get<IContainer>().Resolve<ICurrentUser>().CDNUrl;
                    return cdnUrl + "/content/images/txt-icon.png";
                }

                if (string.IsNullOrWhiteSpace(MediaUrl))
                {
                    return string.Empty;
                }

                // The size parameters are appended after an ampersand, e.g. MediaUrl "m?id=1"
                // becomes "m?id=1&h=80&w=120".
                return string.Format("{0}&{1}",
                                     MediaUrl,
                                     "h=80&w=120");
            }
        }
        public bool IsMedia
        {
            get
            {
                // Depends only on MediaUrl, so a .txt file that has a MediaUrl also counts as
                // media.
                return !string.IsNullOrWhiteSpace(MediaUrl);
            }
        }
    }
}
