/*
 * An encounter id with its display name and the separate first, middle and last name parts.
 */
using System;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class EncounterModel
	{
		public string Name { get; set; }
		public Guid EncounterId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string MiddleName { get; set; }
	}
}
