/*
 * Counts the activated licenses of one license type for one role type, with the role's display
 * name looked up on each read.
 */
namespace WelneRa.Api.Contract.Models
{
    using WelneRa.Api.Contract.Enums;
    using WelneRa.Api.Contract.Helpers;

    public class LicenseRoleTypeCountDto
    {
        public LicenseTypeDto LicenseType { get; set; }
        public RoleTypeDto RoleType { get; set; }
        public string RoleTypeName => EnumHelper.GetMappingByValue<RoleTypeDto>((int)this.RoleType).Display;
        public int Activated { get; set; }
    }
}
