/*
 * Routing template kinds. None is 0 and is the default.
 */
namespace Melvidex.Mobile.Models.PatientCensus
{
    public enum TemplateType
    {
        None,
        InpatientAttending,
        OutpatientAttending,
        SpecialistService,
        NursingService,
        AuxiliaryService
    }
}
