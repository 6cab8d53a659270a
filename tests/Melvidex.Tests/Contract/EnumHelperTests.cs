/*
 * Checks that contract DTOs turn enum values into display strings. An icon is read from the
 * member's attribute, with null for None. A display description is used when the member has one,
 * and otherwise the member name is split into words, as PatientHandoff becomes "Patient Handoff".
 */
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
using Xunit;

namespace Melvidex.Tests.Contract
{
    public class EnumHelperTests
    {
        [Fact]
        public void NotificationMethodIconIsReadFromTheMemberAttribute()
        {
            Assert.Equal("fa-envelope", new GlobalCallModalityReadModelDto { NotificationMethod = NotificationMethodDto.Email }.NotificationMethodIcon);
            Assert.Null(new GlobalCallModalityReadModelDto { NotificationMethod = NotificationMethodDto.None }.NotificationMethodIcon);
        }

        [Fact]
        public void DisplayDescriptionNamesTheValueWhenPresent()
        {
            var count = new LicenseRoleTypeCountDto { RoleType = RoleTypeDto.EnvironmentalServices };
            Assert.Equal("Env. Services", count.RoleTypeName);
        }

        [Fact]
        public void CamelCaseNameIsSplitWithoutDisplayDescription()
        {
            var detail = new LicenseTypeDetailDto { LicenseType = LicenseTypeDto.PatientHandoff };
            Assert.Equal("Patient Handoff", detail.LicenseTypeDisplay);
        }
    }
}
