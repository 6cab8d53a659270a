/*
 * Kinds of directory entries. INVALID is 0, so an unset value is INVALID.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum StaffType
    {
        INVALID,
        Tag,
        Team,
        User,
        Patient
    }
}
