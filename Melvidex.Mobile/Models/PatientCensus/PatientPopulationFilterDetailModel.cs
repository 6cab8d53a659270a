/*
 * One filter condition: its name, its app filter type and its value held as a string.
 */
namespace Melvidex.Mobile.Models.PatientCensus
{
	public class PatientPopulationFilterDetailModel
	{
		public string FilterName { get; set; }
		public PatientPopulationFilterType FilterType { get; set; }
		public string FilterValue { get; set; }
	}
}
