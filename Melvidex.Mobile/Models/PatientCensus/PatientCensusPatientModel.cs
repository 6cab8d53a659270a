/*
 * Census row for one patient: identity, name parts, location, flags, outstanding message count and
 * the three care providers shown.
 */
using System;
using Melvidex.Mobile.Models.Team;
using Melvidex.Mobile.Services;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class PatientCensusPatientModel
	{
		public Guid PatientId { get; set; }
        public string PatientName { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string MiddleName { get; set; }
        public string AvatarUrl { get; set; }
		public string CurrentLocation { get; set; }
		public string Diagnosis { get; set; }
		public bool IsVIP { get; set; }
		public bool IsMelvidexCreated { get; set; }
		public bool IsConfidential { get; set; }
        public bool IsOutpatient { get; set; }
        public int NumberOfOutstandingMessages { get; set; }
		public string Room { get; set; }
		public string Sex { get; set; }
		public PatientCensusCareProviderModel AttendingPhysician { get; set; }
		public PatientCensusCareProviderModel Nurse { get; set; }
		public PatientCensusCareProviderModel Tech { get; set; }

		/// <summary>
		/// Chooses its source by the static messaging API version. At 4 or above, it builds the
		/// name from FirstName, MiddleName and LastName. Below 4, for example at version 3, it only
		/// re-cases the single PatientName string, and the separate name parts are ignored.
		/// </summary>
		public string LastNameFirstName
		{
			get
			{
                if (UrlService.MessagingApiVersionSTATIC >= 4)
                {
					return SubTeamPatientModel.MakeLastNameFirstName(FirstName, MiddleName, LastName);
                }
                else
                {
                    return SubTeamPatientModel.FixOldNameCasing(PatientName);
                }
			}
		}
	}
}
