/*
 * Lets a view say whether it should scroll when reloaded.
 */
namespace Melvidex.Mobile.Views.CustomRenderers
{
    public interface IScrollOnReload
    {
        bool ScrollOnReload { get; }
    }
}
