/*
 * Carries one sub-team patient's flags, location and name data, and derives a last-name-first
 * display name whose source depends on the messaging API version held by UrlService.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services;

#endregion

namespace Melvidex.Mobile.Models.Team
{
    public class SubTeamPatientModel
    {
        public bool IsMelvidexPatient { get; set; }
        public bool IsVIP { get; set; }
        public bool IsConfidential { get; set; }
        public string ServiceType { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public Guid PatientId { get; set; }
        public List<PatientRoutingTemplateSelection> RoutingTemplates { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }

        public string LastNameFirstName
        {
            get
            {
                // Version 4 and above build the name from the separate name parts, while lower
                // versions re-case the single Name string.
                if (UrlService.MessagingApiVersionSTATIC >= 4)
                {
                    return MakeLastNameFirstName(FirstName, MiddleName, LastName);
                }

                return FixOldNameCasing(Name);
            }
        }

        public static string FixOldNameCasing(string name)
        {
            // Splits on single spaces, keeps each word's first character and lowercases the rest,
            // so "SMITH, JOHN" becomes "Smith, John"; one-character words are kept as they are.
            var w = name.Split(' ').Select(a => a.Length > 1
                ? a[0] + a.Substring(1, a.Length - 1).ToLower() : a);
            return string.Join(" ", w);
        }

        public static string MakeLastNameFirstName(string firstName, string middleName, string lastName)
        {
            string fName = string.IsNullOrWhiteSpace(firstName) ? "" : firstName;
            string mName = string.IsNullOrWhiteSpace(middleName) ? "" : " " + middleName.Substring(0, 1);
            string lName = string.IsNullOrWhiteSpace(lastName) ? "" : lastName;
            // The comma is always written and the middle name shrinks to its initial, so ("John",
            // "Quincy", "Adams") gives "Adams, John Q" and all-blank parts give ", ".
            return $"{lName}, {fName}{mName}";
        }
    }
}
