/*
 * Marks a type that exposes PageStackRestoreData through a read-only property.
 */
using Melvidex.Mobile.Services.Navigation;

namespace Melvidex.Mobile.Contracts
{
    public interface IHavePageStackReloadData
    {
        PageStackRestoreData PageStackReloadData { get; }
    }
}
