/*
 * Holds the stored view of one patient: identifiers, name parts, birth date, sex, location and
 * unit, admission and discharge, severity, source and diagnosis. Unlike PatientInfoDto, Name here
 * is a plain settable string and is not built from FirstName and LastName. DateOfBirth is a
 * DateTime here, not text.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class PatientReadModelDto
    {
        public Guid PatientId { get; set; }

        public string ExternalId { get; set; }

        public string CurrentEncounterId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MiddleName { get; set; }

        /// <summary>
        /// Set directly; nothing here keeps it in step with FirstName, MiddleName or LastName.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime DateOfBirth { get; set; }

        public string Sex { get; set; }

        public string Location { get; set; }

        public string ServiceType { get; set; }

        public string Mrn { get; set; }

        public string AttendingService { get; set; }

        public string AdmittingStaffId { get; set; }

        public DateTime? AdmittedDate { get; set; }

        public DateTime? DischargeDate { get; set; }

        public string Ssn { get; set; }

        public string Zipcode { get; set; }
        public DateTime? CreateTimestamp { get; set; }

        public string CreateUserName { get; set; }

        public string FailedMappingReason { get; set; }

        public PatientSeverityDto PatientSeverity { get; set; }

        public string Source { get; set; }

        public bool IsVIP { get; set; }

        public string PrimaryDiagnosis { get; set; }

        public DateTime? DateAdmittedToUnit { get; set; }

        public int PatientInMyCareTeam { get; set; }
        public string UnitName { get; set; }

        public UnitTypeDto UnitType { get; set; }

        public bool IsConfidential { get; set; }
    }
}
