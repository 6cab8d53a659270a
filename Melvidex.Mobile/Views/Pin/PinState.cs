/*
 * Whether the PIN entry is empty or full.
 */
namespace Melvidex.Mobile.Views.Pin
{
    public enum PinState
    {
        Empty,
        Full
    }
}
