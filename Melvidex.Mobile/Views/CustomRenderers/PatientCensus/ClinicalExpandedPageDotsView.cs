/*
 * Declares a class with only an empty constructor and no state.
 */
namespace Melvidex.Mobile.Views.CustomRenderers.PatientCensus
{
    public class ClinicalExpandedPageDotsView
    {
        public ClinicalExpandedPageDotsView()
        {
        }
    }
}
