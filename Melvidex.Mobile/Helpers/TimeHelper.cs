/*
 * Formats a timestamp as relative text such as "3 days ago" or "in 2 hours", and picks a text
 * colour by whether the time has passed. Both methods compare against the current UTC time. Past
 * spans of months or years are rounded to the nearest unit, while future spans are truncated.
 */
using System;
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Helpers
{
    public static class TimeHelper
    {
        public static string TimeFromNow(DateTime dt)
        {
            // `DateTime` comparison ignores `Kind`, so `dt` must already be in UTC or the result
            // is shifted by the local offset.
            var now = DateTime.UtcNow;

            if(dt < now)
            {                
                var diff = now - dt;
                // The test is strictly greater than 365, so exactly 365 days falls to months: 365
                // / 30 = 12, remainder 5, giving "12 months ago".
                if(diff.Days > 365)
                {
                    var years = diff.Days / 365;
                    // Rounds half up: 548 days is 1 year remainder 183, and 183 * 2 = 366 >= 365,
                    // so it shows "2 years ago".
                    if ((diff.Days % 365) * 2 >= 365)
                        years++;
                    return string.Format("{0} {1} ago", years, years == 1 ? "year" : "years");
                }
                else if(diff.Days > 30)
                {
                    var months = diff.Days / 30;
                    // 46 days is 1 month remainder 16, and 16 * 2 = 32 >= 30, so it shows "2
                    // months ago".
                    if ((diff.Days % 30) * 2 >= 30)
                        months++;
                    return string.Format("{0} {1} ago", months, months == 1 ? "month" : "months");
                }
                else if(diff.Days > 0)
                {
                    return string.Format("{0} {1} ago", diff.Days, diff.Days == 1 ? "day" : "days");
                }
                else if(diff.Hours > 0)
                {
                    return string.Format("{0} {1} ago", diff.Hours, diff.Hours == 1 ? "hour" : "hours");
                }
                else if(diff.Minutes > 0)
                {
                    return string.Format("{0} {1} ago", diff.Minutes, diff.Minutes == 1 ? "minute" : "minutes");
                }
                else
                {
                    // A past time less than a second old shows "0 seconds ago".
                    return string.Format("{0} {1} ago", diff.Seconds, diff.Seconds == 1 ? "second" : "seconds");
                }
            }
            else
            {
                var diff = dt - now;
                if (diff.Days > 365)
                {
                    // No rounding here, so 548 days ahead shows "in 1 year".
                    var years = diff.Days / 365;
                    return string.Format("in {0} {1}", years, years == 1 ? "year" : "years");
                }
                else if (diff.Days > 30)
                {
                    var months = diff.Days / 30;
                    return string.Format("in {0} {1}", months, months == 1 ? "month" : "months");
                }
                else if (diff.Days > 0)
                {
                    return string.Format("in {0} {1}", diff.Days, diff.Days == 1 ? "day" : "days");
                }
                else if (diff.Hours > 0)
                {
                    return string.Format("in {0} {1}", diff.Hours, diff.Hours == 1 ? "hour" : "hours");
                }
                else if (diff.Minutes > 0)
                {
                    return string.Format("in {0} {1}", diff.Minutes, diff.Minutes == 1 ? "minute" : "minutes");
                }
                else if (diff.Seconds > 0)
                {
                    return string.Format("in {0} {1}", diff.Seconds, diff.Seconds == 1 ? "second" : "seconds");
                }
                else
                {
                    // Reached when `dt` equals now or is less than a second ahead.
                    return "now";
                }
            }
        }

        /// <summary>
        /// Red once `dt` is before now, and orange at or after now.
        /// </summary>
        public static Color HasExpiredTextColor(DateTime dt)
        {
            var now = DateTime.UtcNow;
            return dt < now
                ? ColorResources.RedText
                : ColorResources.OrangeText;
        }
    }
}
