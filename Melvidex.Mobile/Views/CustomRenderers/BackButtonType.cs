/*
 * Styles the back button can take.
 */
namespace Melvidex.Mobile.Views.CustomRenderers
{
    public enum BackButtonType
    {
        Back,
        Close,
        Cancel,
        Online
    }
}
