/*
 * Gives the total seats for one license type, its display name looked up through EnumHelper, and
 * activated counts per role type.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    using WelneRa.Api.Contract.Enums;
    using WelneRa.Api.Contract.Helpers;

    public class LicenseTypeDetailDto
    {
        public LicenseTypeDto LicenseType { get; set; }
        public int TotalSeats { get; set; }
        public string LicenseTypeDisplay => EnumHelper.GetMappingByValue<LicenseTypeDto>((int)this.LicenseType).Display;
        public IEnumerable<LicenseRoleTypeCountDto> UsedLicenseByRoleType { get; set; }
    }
}
