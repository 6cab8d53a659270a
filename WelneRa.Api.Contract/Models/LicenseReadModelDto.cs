/*
 * Combines seat details per license type with the chat permissions per role type.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    public class LicenseReadModelDto
    {
        public List<LicenseTypeDetailDto> LicenseTypeDetails { get; set; }

        public List<ChatPermissionReadModelDto> Permissions { get; set; }
    }
}
