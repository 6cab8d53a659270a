/*
 * Gives each WebRTCView element an empty native RelativeLayout and hands that layout back to the
 * element through its NativeControl property. When the renderer is disposed, it clears that
 * reference again.
 */
using Android.Content;
using Android.Graphics;
using Android.Opengl;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class WebRTCViewRenderer : ViewRenderer<WebRTCView, global::Android.Widget.RelativeLayout>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebRTCView> e)
		{
			base.OnElementChanged (e);

			if (e.NewElement != null)
			{
				var container = new global::Android.Widget.RelativeLayout(Context);
				// SetNativeControl must run first, so that Control refers to the new container
				// before it is given to the element.
				SetNativeControl (container);
				e.NewElement.NativeControl = Control;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				// Clears the element's reference to the layout that this renderer created.
				this.Element.NativeControl = null;
			}

			base.Dispose (disposing);
		}
	}
}
