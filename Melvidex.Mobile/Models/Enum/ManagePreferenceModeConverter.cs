/*
 * Extension method giving each ManagePreferenceMode a fixed English display title.
 */
using System;

namespace Melvidex.Mobile.Models.Enum
{
    public static class ManagePreferenceModeConverter
    {
        /// <summary>
        /// Handles five modes. Any other value throws InvalidOperationException with no message, so
        /// every mode shown on screen needs a case here.
        /// </summary>
        public static string GetTitle(this ManagePreferenceMode mode)
        {
            switch (mode)
            {
                case ManagePreferenceMode.ViewContactMethod:
                    return "Contact Info";
                case ManagePreferenceMode.ChangeMessageDelegation:
                    return "Send My Message To";
                case ManagePreferenceMode.ChangeSecondCallModality:
                    return "Second Call Order";
                case ManagePreferenceMode.ChangeMassNotificationOrder:
                    return "Mass Notification Order";
                case ManagePreferenceMode.About:
                    return "About";
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
