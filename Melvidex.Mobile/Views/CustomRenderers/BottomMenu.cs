/*
 * Sections of the bottom menu.
 */
namespace Melvidex.Mobile.Views.CustomRenderers
{
    public enum BottomMenu
    {
        Messages,
        Directory,
        Patients,
        Preferences
    }
}
