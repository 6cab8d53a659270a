/*
 * Describes a filter by name, with a list of caption and display pairs and a flag for whether
 * captions are used.
 */
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class FilterDescription
	{
		public bool UsesCaption { get; set; }
		public string FilterName { get; set; }
		public List<FilterDisplay> Display { get; set; }
	}
}
