/*
 * Display fields for a patient profile card. All of them are strings except the VIP flag, so the
 * date of birth is kept as text, not as a DateTime.
 */
namespace Melvidex.Mobile.Models.PatientCensus
{
	public class PatientProfileCardModel
	{
		public string ChiefComplaint { get; set; }
		public string DateOfBirth { get; set; }
		public string FirstName { get; set; }
		public bool IsVIP { get; set; }
		public string LastName { get; set; }
		public string Location { get; set; }
		public string MiddleName { get; set; }
		public string PrimaryDiagnosis { get; set; }
		public string SecondaryDiagnoses { get; set; }
		public string Sex { get; set; }
	}
}
