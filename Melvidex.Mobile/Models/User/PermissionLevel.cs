/*
 * Permission levels, numbered from 1.
 */
namespace Melvidex.Mobile.Models.User
{
    public enum PermissionLevel
    {
        /// <summary>
        /// Nothing is 0, so default(PermissionLevel) matches no named member. It is not the same as
        /// None.
        /// </summary>
        None = 0x1,
        Yes = 0x2,
        No = 0x3,
        CanViewOnUnit = 0x4,
        CanViewOnCareTeam = 0x5,
        CanViewAll = 0x6,
        CanAssignOnly = 0x7,
        CanEditTeamOnly = 0x8,
        CanEdit = 0x9,
        CanLaunch = 0xA,
        CanStartWithRoleCateogry = 0xB,
        CanStartWithUnit = 0xC,
        CanStartWithCareTeam = 0xD,
        CanStartWithEveryone = 0xE,
        CanMessageAnyone = 0xF,
        CanEditUserLicense = 0x10,
        CanEditUser = 0x11,
        CanViewUserReport = 0x12
    }
}
