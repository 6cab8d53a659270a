/*
 * Unit kinds offered in the wizard.
 */
namespace Melvidex.Mobile.Models.Wizard
{
    public enum UnitType
    {
        MedicalWard,
        ICU,
        Stepdown,
        Telemetry
    }
}
