/*
 * Pairs a user with the responsibility text that user holds on a patient issue.
 */
#region Using

using Melvidex.Mobile.Models.User;

#endregion

namespace Melvidex.Mobile.Models.Patient
{
    public class PatientIssueUser
    {
        public User.User User { get; set; }
        public string Responsibility { get; set; }
    }
}
