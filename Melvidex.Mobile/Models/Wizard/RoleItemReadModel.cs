/*
 * Role entry with its type, linked template types, a user count and a combined label for display.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.Wizard
{
    public class RoleItemReadModel
    {
        public bool HasReadOnlyRolesUmls { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public RoleType RoleType { get; set; }

        public string RoleTypeName { get; set; }

        public IEnumerable<PatientCensus.TemplateType> TemplateTypes { get; set; }

        public string Umls { get; set; }

        public int UserCount { get; set; }

        /// <summary>
        /// Joins the two names with a dash, so "Nurse" and "ICU Night" give "Nurse - ICU Night". A
        /// null part adds nothing, so two null names give " - ".
        /// </summary>
        public string DisplayName => RoleTypeName + " - " + Name;
    }
}
