/*
 * App-side census: role groups of patients plus a separate pinned patient list.
 */
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class MyPatientCensus
	{
		public List<MyPatientCensusModel> MyPatients { get; set; }
		public List<PatientCensusPatientModel> PinnedPatients { get; set; }
	}
}
