/*
 * Carries a user's name, id, role type, role ids and license types for license management.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.Collections.Generic;

    using WelneRa.Api.Contract.Enums;

    public class ManageUserLicenseModelDto
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them at once.
        /// </summary>
        public ManageUserLicenseModelDto()
        {
            this.LicenseTypes = new List<LicenseTypeDto>();
            this.Roles = new List<Guid>();
        }

        public string Name { get; set; }

        public Guid UserId { get; set; }

        public RoleTypeDto RoleType { get; set; }

        public List<Guid> Roles { get; set; }

        public List<LicenseTypeDto> LicenseTypes { get; set; }
    }
}
