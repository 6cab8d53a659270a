/*
 * Alert model carrying title, type, descriptions, priority rank and timestamps. It offers one
 * display date that prefers a preformatted string over formatting the raw date.
 */
using System;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Views.Converters;

namespace Melvidex.Mobile.Models.Alerts
{
    public class Alert
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public AlertType AlertType { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public DateTime DateCreated { get; set; }
        public string DateCreatedString { get; set; }
        public DateTime? DateReceived { get; set; }
        public int PriorityRank { get; set; }

        /// <summary>
        /// When DateCreatedString is null or empty, DateCreated is formatted with
        /// MessageSummaryFormatTime. Otherwise the string is returned as is, even if DateCreated
        /// also holds a value.
        /// </summary>
        public string FormattedDateCreated
        {
            get
            {
                if (string.IsNullOrEmpty(DateCreatedString))
                {
                    return TimestampConverters.MessageSummaryFormatTime(DateCreated);
                }

                return DateCreatedString;
            }
        }
    }
}
