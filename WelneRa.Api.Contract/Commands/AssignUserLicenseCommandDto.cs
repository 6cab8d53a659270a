/*
 * Carries one license type and the list of user ids it applies to; the list starts null.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Commands
{
    public class AssignUserLicenseCommandDto : BaseCommandDto
    {
        public LicenseTypeDto LicenseType { get; set; }
        public IList<Guid> UserIds { get; set; }
    }
}
