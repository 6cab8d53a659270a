/*
 * Android image renderer that centers each newly attached Image's picture without scaling it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
    public class ImageCenteredRenderer : ImageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // Images larger than the view get clipped at the edges rather than shrunk.
                Control.SetScaleType(global::Android.Widget.ImageView.ScaleType.Center);
            }
        }
    }
}
