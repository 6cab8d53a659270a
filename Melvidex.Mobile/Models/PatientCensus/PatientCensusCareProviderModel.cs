/*
 * A care provider shown on a census row, with a title, online state and, if anyone, the user who
 * delegated to them.
 */
using System;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class PatientCensusCareProviderModel
	{
		public string Name { get; set; }
		public string Title { get; set; }
		public Guid UserId { get; set; }
		public bool IsOnline { get; set; }
		public DelegatedByModel DelegatedBy { get; set; }
	}
}
