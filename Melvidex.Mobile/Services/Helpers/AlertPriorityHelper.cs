/*
 * Collapses the API's CodeTypeDto codes into the app's smaller AlertType colour set. Several codes
 * share one colour: Red, STAT and Urgent all give Red. OnDuty and OffDuty give White, and every
 * unlisted or unknown value gives None. The mapping cannot be reversed, because the original code
 * is lost once merged.
 */
using WelneRa.Api.Contract.Enums;

using Melvidex.Mobile.Models.Enum;


namespace Melvidex.Mobile.Services.Helpers
{
    public static class AlertPriorityHelper
    {
        /// <summary>
        /// Example: CodeTypeDto.Caution falls through to the Amber group and returns
        /// AlertType.Amber, the same result as CodeTypeDto.Amber or Suspect.
        /// </summary>
        public static AlertType ConvertPriority(CodeTypeDto source)
        {
            switch (source)
            {
                case CodeTypeDto.Black:
                    return AlertType.Black;
                case CodeTypeDto.Red:
                case CodeTypeDto.STAT:
                case CodeTypeDto.Urgent:
                    return AlertType.Red;
                case CodeTypeDto.Yellow:
                case CodeTypeDto.Waived:
                    return AlertType.Yellow;
                case CodeTypeDto.Amber:
                case CodeTypeDto.Suspect:
                case CodeTypeDto.Caution:
                    return AlertType.Amber;
                case CodeTypeDto.Green:
                case CodeTypeDto.Physician:
                    return AlertType.Green;
                case CodeTypeDto.Blue:
                case CodeTypeDto.Exonerated:
                case CodeTypeDto.Suspicious:
                    return AlertType.Blue;
                case CodeTypeDto.Silver:
                    return AlertType.Silver;
                case CodeTypeDto.Pink:
                case CodeTypeDto.SepticPrecautions:
                    return AlertType.Pink;
                case CodeTypeDto.Gray:
                case CodeTypeDto.Neutropenic:
                    return AlertType.Gray;
                case CodeTypeDto.Brown:
                case CodeTypeDto.ContactPrecautions:
                    return AlertType.Brown;
                // Both duty states give White, so the result alone cannot tell on duty from off
                // duty.
                case CodeTypeDto.OnDuty:
                case CodeTypeDto.OffDuty:
                    return AlertType.White;
                // These listed codes behave exactly like default. Removing them would change
                // nothing, and adding a case above them moves that code out of None.
                case CodeTypeDto.None:
                case CodeTypeDto.Other:
                case CodeTypeDto.BloodAdmin:
                case CodeTypeDto.Custom1:
                case CodeTypeDto.Custom2:
                case CodeTypeDto.Custom3:
                case CodeTypeDto.Custom4:
                case CodeTypeDto.Custom5:
                case CodeTypeDto.Cancelled:
                // Catches enum values not named here, including numbers cast to CodeTypeDto, so
                // they become None instead of throwing.
                default:
                    return AlertType.None;
            }
        }
    }
}
