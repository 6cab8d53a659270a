/*
 * Permission categories numbered zero to four in declaration order.
 */
namespace Melvidex.Mobile.Models.User
{
    public enum PermissionCategory
    {
        Patient,
        User,
        Admin,
        Preferences,
        MobilePatientProfile
    }
}
