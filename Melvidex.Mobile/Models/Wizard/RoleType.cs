/*
 * Wizard role choices. None is 0, and the others are spaced by 10: Doctor 10 up to Other 80.
 */
namespace Melvidex.Mobile.Models.Wizard
{
    public enum RoleType
    {
        None,
        Doctor = 10,
        MidLevelProvider = 20,
        Nurse = 30,
        Tech = 40,
        EnvironmentalServices = 50,
        BusinessOperations = 60,
        Admin = 70,
        Other = 80
    }
}
