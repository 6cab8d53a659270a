/*
 * Selects which preference screen or section is being managed.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum ManagePreferenceMode
    {
        ViewContactMethod,
        ChangeMessageDelegation,
        ChangeSecondCallModality,
        ChangeMassNotificationOrder,
        About
    }
}
