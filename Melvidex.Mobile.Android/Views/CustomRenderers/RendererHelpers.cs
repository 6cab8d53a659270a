/*
 * Picks the Xamarin.Forms Android handler that matches the runtime type of an ImageSource: URI,
 * file or stream.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
    public static class RendererHelpers
    {
        public static IImageSourceHandler GetImageSourceHandler(ImageSource source)
        {
            IImageSourceHandler returnValue = null;
            if (source is UriImageSource)
            {
                returnValue = new ImageLoaderSourceHandler();
            }
            else if (source is FileImageSource)
            {
                returnValue = new FileImageSourceHandler();
            }
            else if (source is StreamImageSource)
            {
                returnValue = new StreamImagesourceHandler();
            }

            // Returns null for a null source or for any other ImageSource subtype, so callers must
            // check before loading.
            return returnValue;
        }
    }
}
