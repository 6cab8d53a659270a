/*
 * Formats timestamps relative to the local clock, using coarser formats for older dates; the two
 * relative formatters share their today, yesterday and week cutoffs and differ only in whether
 * older dates keep the time of day.
 */
using System;

namespace Melvidex.Mobile.Views.Converters
{
    public static class TimestampConverters
    {
        /// <summary>
        /// With today in 2024, a 2023 date shows "Jan 5, 2023", an earlier 2024 date shows "Jan 5",
        /// and today shows "3:07PM".
        /// </summary>
        public static String MessageSummaryFormatTime(DateTime dateTime)
        {
            // Different year
            if (dateTime.Year != DateTime.Today.Year)
            {
                return dateTime.ToString("MMM d, yyyy");
            }

            //Same year , not the same day
            if (dateTime.Date != DateTime.Today)
            {
                return dateTime.ToString("MMM d");
            }

            // Same year, same day
            return dateTime.ToString("h:mmtt");
        }

        public static String PatientMessageFormatTime(DateTime dateTime)
        {
            var now = DateTime.Now;

            // Same day
            if (now.Date == dateTime.Date)
            {
                return dateTime.ToString("h:mmtt");
            }

            // Yesterday
            if (now.AddDays(-1).Date == dateTime.Date)
            {
                return "Yesterday, " + dateTime.ToString("h:mmtt");
            }

            // Within 1 week
            if (now.AddDays(-7).Date < dateTime.Date)
            {
                return dateTime.ToString("dddd, h:mmtt");
            }

            // Same year
            if (now.Year == dateTime.Year)
            {
                return dateTime.ToString("MMM d, h:mmtt");
            }

            // Dates from other years include the year, e.g. "Dec 31, 2023 11:59PM".
            return dateTime.ToString("MMM d, yyyy h:mmtt");
        }

        public static String ClinicalSummaryFormatTime(DateTime dateTime)
        {
            var now = DateTime.Now;

            // Same day
            if (now.Date == dateTime.Date)
            {
                return dateTime.ToString("h:mmtt");
            }

            // Yesterday
            if (now.AddDays(-1).Date == dateTime.Date)
            {
                return "Yesterday, " + dateTime.ToString("h:mmtt");
            }

            // Within 1 week
            if (now.AddDays(-7).Date < dateTime.Date)
            {
                return dateTime.ToString("dddd, h:mmtt");
            }

            // Same year
            if (now.Year == dateTime.Year)
            {
                // Unlike PatientMessageFormatTime, dates older than a week drop the time of day.
                return dateTime.ToString("MMM d");
            }

            return dateTime.ToString("MMM d, yyyy");
        }
    }
}
