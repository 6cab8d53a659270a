/*
 * Patient profile with admission details and the services and teams applied to the patient.
 */
using System;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class PatientProfileCareTeamModel
	{
		public Guid PatientId { get; set; }
		public string Name { get; set; }
		public string Sex { get; set; }
		public string Mrn { get; set; }
		public string Location { get; set; }
		/// <summary>
		/// AdmittedDate is nullable while DateOfBirth is not, so a patient may have no admission
		/// date.
		/// </summary>
		public DateTime? AdmittedDate { get; set; }
		public DateTime DateOfBirth { get; set; }
		public string AdmittingPhysician { get; set; }
		public string AdmittingStaffId { get; set; }
		public string AttendingService { get; set; }
		public string PatientSeverity { get; set; }
		public string ServiceType { get; set; }
		public string Unit { get; set; }
        /// <summary>
        /// Nursing and inpatient services share the inpatient type, while the auxiliary and
        /// specialist services below share SupportingServicesModel.
        /// </summary>
        public InpatientServiceModel NursingService { get; set; }
		
		public InpatientServiceModel InpatientService { get; set; }

		public OutpatientServiceModel OutpatientService { get; set; }
		public SupportingServicesModel AuxiliaryService { get; set; }
		public SupportingServicesModel SpecialistService { get; set; }
		public TemplateType TemplateType { get; set; }
    }
}
