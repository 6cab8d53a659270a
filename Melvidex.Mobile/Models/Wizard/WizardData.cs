/*
 * Wizard form values: the same contact fields as the user profile, with the chosen roles, tags and
 * teams held as Guid lists instead of full models.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Wizard
{
    public class WizardData
    {
        public string Email { get; set; }

        public string OfficePhone { get; set; }

        public string Pager { get; set; }

        public string Phone { get; set; }

        public List<Guid> Roles { get; set; }

        public List<Guid> Tags { get; set; }

        public List<Guid> Teams { get; set; }
    }
}
