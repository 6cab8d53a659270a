/*
 * Patient record with demographics, identifiers, location, diagnoses and service type.
 */
#region Using

using System;
using Melvidex.Mobile.Models.Enum;

#endregion

namespace Melvidex.Mobile.Models.Patient
{
    public class PatientInfo
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        /// <summary>
        /// Name is held alongside the separate first, middle and last name parts, and nothing here
        /// keeps them in step.
        /// </summary>
        public string Name { get; set; }
        public DateTime DateOfBirth { get; set; }
        public Sex Sex { get; set; }
        public string Mrn { get; set; }
        public string Location { get; set; }
        public bool IsVIP { get; set; }
        public bool IsConfidential { get; set; }
        /// <summary>
        /// Diagnoses is a single string, not a list.
        /// </summary>
        public string Diagnoses { get; set; }
        public PatientServiceType ServiceType { get; set; }
    }
}
