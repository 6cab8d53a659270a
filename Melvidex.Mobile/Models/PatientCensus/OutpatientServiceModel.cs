/*
 * Adds nothing to BaseServiceModel; the type alone marks a service as outpatient.
 */
namespace Melvidex.Mobile.Models.PatientCensus
{
    public class OutpatientServiceModel : BaseServiceModel
    {
    }
}
