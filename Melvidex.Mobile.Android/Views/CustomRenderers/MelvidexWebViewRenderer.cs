/*
 * Swaps in a native WebView with zoom controls, wide-viewport layout and a custom long-click
 * listener. Its text zoom comes from the MelvidexWebView element.
 */
using Android.Content;
using Android.Webkit;
using Melvidex.Mobile.Android.Views.Listeners;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms.Platform.Android;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class MelvidexWebViewRenderer : WebViewRenderer
	{
		public MelvidexWebViewRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
		{
			// The native view is configured before base.OnElementChanged runs, so the base
			// renderer works with this control.
			if (e.NewElement != null)
			{
				var nativeWebView = new WebView(Context)
				{
					LongClickable = false
				};

				// Handle long clicks 
				nativeWebView.SetOnLongClickListener(new OnLongClickListener());

				nativeWebView.Settings.BuiltInZoomControls = true;
				nativeWebView.Settings.LoadWithOverviewMode = true;
				nativeWebView.Settings.UseWideViewPort = true;

				// The element must be a MelvidexWebView, because the result of the as-cast is used
				// without a null check.
				var melvidexWebViewControl = Element as MelvidexWebView;
				// TextZoom is a percentage, so a ZoomInLevel of 150 shows text at 150%.
				nativeWebView.Settings.TextZoom = melvidexWebViewControl.ZoomInLevel;

				SetNativeControl(nativeWebView);
			}
			base.OnElementChanged(e);
		}
	}
}
