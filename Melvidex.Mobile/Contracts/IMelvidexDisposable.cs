/*
 * Declares a single settable IsDisposed flag.
 */
namespace Melvidex.Mobile.Contracts
{
    public interface IMelvidexDisposable
    {
        bool IsDisposed { get; set; }
    }
}
