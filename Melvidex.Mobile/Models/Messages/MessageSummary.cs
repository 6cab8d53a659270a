/*
 * Abstract list-row model for conversation summaries, built on BaseViewModel so bindings can
 * observe its edit state. It holds the conversation id, an unread flag, a title, timestamps and a
 * priority rank. FormattedTimestamp prefers a preset string, and the two edit flags raise change
 * notifications under their published property-name constants.
 */
using System;
using Melvidex.Mobile.ViewModels;
using Melvidex.Mobile.Views.Converters;

namespace Melvidex.Mobile.Models.Messages
{
    public abstract class MessageSummary : BaseViewModel
    {
        public Guid ConversationId { get; set; }
        /// <summary>
        /// String form of the Guid, recomputed on each read.
        /// </summary>
        public string ConversationIdString => ConversationId.ToString();
        public bool Unread { get; set; }

        /// <summary>
        /// Only IsEditMode and IsSelectedForEdit raise notifications in this class; the other
        /// properties change without notifying bindings.
        /// </summary>
        public string Title { get; set; }

        public DateTime Timestamp { get; set; }

        public string TimeStampString { get; set; }

        public int PriorityRank { get; set; }

        public virtual string FormattedTimestamp
        {
            get
            {
                // Without a preset string, the summary-specific converter is used, not the
                // patient-message formatter that Message uses.
                if (string.IsNullOrEmpty(TimeStampString))
                    return TimestampConverters.MessageSummaryFormatTime(Timestamp);

                return TimeStampString;
            }
        }

        /// <summary>
        /// Each constant must equal its property's name, because it is the name passed to
        /// RaisePropertyChanged.
        /// </summary>
        public const string IsEditModePropertyName = "IsEditMode";
        private bool isEditMode = false;
        public bool IsEditMode
        {
            get
            {
                return isEditMode;
            }
            set
            {
                isEditMode = value;
                // Notifies on every set, even when the value is unchanged.
                RaisePropertyChanged(IsEditModePropertyName);
            }
        }

        public const string IsSelectedForEditPropertyName = "IsSelectedForEdit";
        private bool isSelectedForEdit = false;
        public bool IsSelectedForEdit
        {
            get
            {
                return isSelectedForEdit;
            }
            set
            {
                isSelectedForEdit = value;

                RaisePropertyChanged(IsSelectedForEditPropertyName);
            }
        }

    }
}
