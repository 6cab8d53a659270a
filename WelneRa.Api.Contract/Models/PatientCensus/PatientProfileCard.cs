/*
 * Patient details for a profile card: name parts, birth date and sex as strings, location,
 * complaint and diagnoses, VIP flag, admission dates and unit.
 */
using System;
using WelneRa.Api.Contract.Enums;
namespace WelneRa.Api.Contract.Models.PatientCensus
{
    public class PatientProfileCard
    {
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// A preformatted string, unlike the admission dates below.
        /// </summary>
        public string DateOfBirth { get; set; }
        public string Sex { get; set; }
        public string Location { get; set; }
        public string ChiefComplaint { get; set; }
        public string PrimaryDiagnosis { get; set; }
        public string SecondaryDiagnoses { get; set; }
        public bool IsVIP { get; set; }
        /// <summary>
        /// Both admission dates are nullable, so an absent date is null rather than a sentinel
        /// value.
        /// </summary>
        public DateTime? AdmittedDate { get; set; }
        public DateTime? DateAdmittedToUnit { get; set; }
        public string UnitName { get; set; }
        public UnitTypeDto UnitType { get; set; }
    }
}
