/*
 * Adds nothing to BaseServiceModel; the type alone marks a service as inpatient.
 */
namespace Melvidex.Mobile.Models.PatientCensus
{
	public class InpatientServiceModel : BaseServiceModel
	{
	}
}
