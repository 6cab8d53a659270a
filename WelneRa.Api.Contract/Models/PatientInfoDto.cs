/*
 * Carries one patient's identity, name parts, birth date, sex, location, admission, diagnosis,
 * severity and phone details as a serializable object. Two read-only properties build display
 * names from the stored name parts. Both call Trim on FirstName and LastName, so those two must be
 * set before either property is read. DateOfBirth is kept as text here.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class PatientInfoDto
    {
        /// <summary>
        /// Id is a string and is kept apart from the Guid PatientId below.
        /// </summary>
        public string Id { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Joins the trimmed first and last names with one space and ignores MiddleName. Example: "
        /// Ann " and "Lee" give "Ann Lee".
        /// </summary>
        public string Name => string.Format("{0} {1}", FirstName.Trim(), LastName.Trim());

        /// <summary>
        /// Inserts the trimmed MiddleName, with a leading space, only when it has non-whitespace
        /// text. Example: "Ann", "  ", "Lee" gives "Ann Lee", while "Ann", "Marie", "Lee" gives
        /// "Ann Marie Lee".
        /// </summary>
        public string FullName => string.Format("{0}{1} {2}", FirstName.Trim(), string.IsNullOrWhiteSpace(MiddleName) ? "" : " " + MiddleName.Trim(), LastName.Trim());

        public string DateOfBirth { get; set; }

        public string Sex { get; set; }

        public string Location { get; set; }

        public string ServiceType { get; set; }

        public string Mrn { get; set; }

        public string AttendingService { get; set; }

        public string AdmittingStaffId { get; set; }

        public DateTime? AdmittedDate { get; set; }

        public string Ssn { get; set; }

        public Guid PatientId { get; set; }
        public bool IsMelvidexPatient { get; set; }
        public string Zipcode { get; set; }
        public DateTime? CreateTimestamp { get; set; }

        public string CreateUserName { get; set; }

        public string FailedMappingReason { get; set; }

        public PatientSeverityDto PatientSeverity { get; set; }

        public bool IsVIP { get; set; }

        public string ChiefComplaint { get; set; }

        public string PrimaryDiagnosis { get; set; }

        public string SecondaryDiagnoses { get; set; }

        public int PatientInMyCareTeam { get; set; }

        public List<PhoneNumberDto> PhoneNumbers { get; set; }

        public DateTime? DischargeDate { get; set; }

        public bool IsConfidential { get; set; }

        public bool IsPatientRemovedFromConversation { get; set; }

        public int OrderRanking { get; set; }
    }
}
