/*
 * Cell kinds in the add-patient list.
 */
namespace Melvidex.Mobile.ViewModels
{
    public enum AddPatientCellType
    {
        Patient,
        ExtraRoutingTemplate
    }
}
