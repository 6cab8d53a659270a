/*
 * Describes one patient encounter: identity, name parts, admission and unit data, staff on the
 * case, and demographic and clinical fields, with a derived full name.
 */
using System;
using System.Linq;
using WelneRa.Api.Contract.Enums;


namespace WelneRa.Api.Contract.Models
{
    public class EncounterDto
    {
        public Guid PatientId { get; set; }
        public Guid EncounterId { get; set; }
        public string ExternalId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }

        public string Name
        {
            get
            {
                var nameArray = new[] { FirstName, MiddleName, LastName };
                // Joins the three name parts with single spaces and skips any that are null, empty
                // or whitespace, so "Ann", null, "Lee" gives "Ann Lee" and all blanks give an
                // empty string; kept parts are not trimmed.
                return string.Join(" ", nameArray.Where(s => !string.IsNullOrWhiteSpace(s)));
            }
        }

        public SexDto Sex { get; set; }
        public string Location { get; set; }
        public ServiceTypeDto ServiceType { get; set; }

        public PatientSeverityDto PatientSeverity { get; set; }
        public bool IsVIP { get; set; }
        public bool IsConfidential { get; set; }
        public string DietType { get; set; }
        /// <summary>
        /// AdmittedDate, DischargeDate and DateAdmittedToUnit may be null, while DateOfBirth may
        /// not, so an unset birth date reads as DateTime.MinValue.
        /// </summary>
        public DateTime? AdmittedDate { get; set; }
        public DateTime? DischargeDate { get; set; }
        public string ZipCode { get; set; }

        /// <summary>
        /// The four staff references are set on their own, and nothing here requires any of them.
        /// </summary>
        public UserInfoReadModelDto AdmittingStaff { get; set; }
        public UserInfoReadModelDto AttendingStaff { get; set; }
        public UserInfoReadModelDto ReferringStaff { get; set; }
        public UserInfoReadModelDto ConsultingStaff { get; set; }

        public DateTime? DateAdmittedToUnit { get; set; }
        public string UnitName { get; set; }
        public UnitTypeDto UnitType { get; set; }

        #region Demographic Fields

        public double? WeightInKilogram { get; set; }
        public double? HeightInCentimeter { get; set; }
        public RaceDto Race { get; set; }

        #endregion

        #region Clinical Fields

        public string PrimaryDiagnosis { get; set; }
        public string ChiefComplaint { get; set; }
        public string SecondaryDiagnoses { get; set; }

        #endregion

        public DateTime DateOfBirth { get; set; }
        public string Mrn { get; set; }

        public bool IsMelvidexPatient { get; set; }
    }
}
