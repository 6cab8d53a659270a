/*
 * Declares an empty Xamarin.Forms view type with no members of its own.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class MPVolumeViewControl : View
    {
        public MPVolumeViewControl()
        {
        }
    }
}
