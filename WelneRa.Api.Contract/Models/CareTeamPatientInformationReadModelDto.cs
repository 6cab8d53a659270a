/*
 * Summarises a patient for a care-team view: identity and location, admission details, template
 * type, and five service assignments grouped by kind.
 */
using System;
using WelneRa.Api.Contract.Enums;


namespace WelneRa.Api.Contract.Models
{
    public class CareTeamPatientInformationReadModelDto
    {
        public Guid PatientId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// DateOfBirth cannot be null, unlike AdmittedDate.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public string Sex { get; set; }
        public string Location { get; set; }
        public string ServiceType { get; set; }
        public string Mrn { get; set; }

        public string AttendingService { get; set; }
        public string AdmittingStaffId { get; set; }
        public string AdmittingPhysician { get; set; }
        public DateTime? AdmittedDate { get; set; }

        public TemplateTypeDto TemplateType { get; set; }

        /// <summary>
        /// Inpatient and nursing share InpatientServiceReadModelDto, and specialist and auxiliary
        /// share SupportingServiceReadModelDto, so each pair has the same shape.
        /// </summary>
        public InpatientServiceReadModelDto InpatientService { get; set; }
        public OutpatientServiceReadModelDto OutpatientService { get; set; }
        public InpatientServiceReadModelDto NursingService { get; set; }
        public SupportingServiceReadModelDto SpecialistService { get; set; }
        public SupportingServiceReadModelDto AuxiliaryService { get; set; }

        /// <summary>
        /// PatientSeverity and Unit are plain strings here, unlike the enum-typed severity on
        /// EncounterDto.
        /// </summary>
        public string PatientSeverity { get; set; }
        public string Unit { get; set; }
    }
}
