/*
 * Declares a read-only PageSaveState of T for types that keep page state of type T.
 */
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Contracts
{
    public interface ISavePageState<T>
    {
        PageSaveState<T> PageSaveState { get; }
    }
}
