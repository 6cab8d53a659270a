/*
 * Modes of the PIN page: entering a PIN, creating one, and re-entering it to confirm.
 */
namespace Melvidex.Mobile.Pages
{
    public enum PinPageMode
    {
        PinEntry,
        PinCreation,
        PinPinCreationReentry
    }
}
