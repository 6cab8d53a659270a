/*
 * An Image subtype with no added members; only its type differs.
 */
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class ImageCentered : Image
    {
        public ImageCentered()
        {             
        }
    }
}
