/*
 * A recipient of an outstanding message: name, user id and integer responsibility level.
 */
using System;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class OutstandingMessageParticipantModel
	{
		public string Name { get; set; }
		public int ResponsibilityLevel { get; set; }
		public Guid UserId { get; set; }
	}
}
