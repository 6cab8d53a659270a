/*
 * One caption and display text pair listed within a FilterDescription.
 */
namespace Melvidex.Mobile.Models.PatientCensus
{
	public class FilterDisplay
	{
		public string Caption { get; set; }
		public string Display { get; set; }
	}
}
