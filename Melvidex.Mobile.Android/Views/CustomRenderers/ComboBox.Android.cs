/*
 * Replaces the divider of an Android ListView that renders a Forms ListView with a drawable
 * resource and sets its height to 1 dp, once an element is attached.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Melvidex.Mobile.Resources;
using Melvidex.Mobile.Views.CustomRenderers;
using Android.Views;
using Android.Graphics.Drawables;

using Android.Support.V4.Content;
using Android.Support.V4.Content.Res;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class ComboBoxListViewRenderer : ListViewRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
		{
			base.OnElementChanged (e);

			// NewElement is null when the renderer is being detached, and then no divider is set.
			if (e.NewElement != null) {
				Control.Divider = ResourcesCompat.GetDrawable(this.Resources, Resource.Drawable.lightWhiteBackground, null);
				// DividerHeight is in pixels, so 1 dp is converted to pixels for the screen
				// density.
				Control.DividerHeight = AndroidConverters.ConvertDPToPixels (1);
			}
		}
	}
}
