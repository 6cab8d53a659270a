/*
 * Flags enum of licensed features. Single features use separate bits, so they can be combined with
 * bitwise OR.
 */
using System;

namespace Melvidex.Mobile.Models.Enum
{
    [Flags]
    public enum LicenseType
    {
        None = 0,
        DirectMessaging = 1,
        PatientMessaging = 2,
        Routing = 4,
        /// <summary>
        /// Combined values: 3 is DirectMessaging|PatientMessaging (1|2), and 7 adds Routing (4) to
        /// that.
        /// </summary>
        CompleteMessaging = 3,
        EnterpriseMessaging = 7,
        MassNotification = 8,
        Scheduling = 16,
        PatientAnalytics = 32,
        ProviderAnalytics = 64,
        PatientHandoff = 128
    }
}
