/*
 * Declares four keyboard calls: show, hide, and forced-on and forced-off variants of showing.
 */
using Melvidex.Mobile.Models.Events;

namespace Melvidex.Mobile.Contracts
{
    public interface IKeyboardService
    {
        void ShowKeyboardForcedOn();
        void ShowKeyboardForcedOff();
        void HideKeyboard();
        void ShowKeyboard();
    }
}
