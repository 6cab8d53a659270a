/*
 * A sub-team, by id and name, with the census patients listed under it.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class PatientCensusSubTeamModel
	{
		public List<PatientCensusPatientModel> Patients { get; set; }
		public Guid SubTeamId { get; set; }
		public string SubTeamName { get; set; }
	}
}
