/*
 * Patient sex. Unspecified is 0, so an unset value reads as Unspecified.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum Sex
    {
        Unspecified,
        Male,
        Female
    }
}
