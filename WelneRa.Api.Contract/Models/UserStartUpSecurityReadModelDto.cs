/*
 * Gives what a user may do at start-up: their ID, staff ID and name, whether they can start a
 * patient conversation, their licenses and whether a wizard is required.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UserStartUpSecurityReadModelDto
    {
        public Guid Id { get; set; }

        public string StaffId { get; set; }

        public string Name { get; set; }

        public bool CanStartPatientConversation { get; set; }

        public IEnumerable<LicenseTypeDto> Licenses { get; set; }

        public bool WizardRequired { get; set; }
    }
}
