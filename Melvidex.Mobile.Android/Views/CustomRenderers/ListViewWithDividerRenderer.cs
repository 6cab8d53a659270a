/*
 * Renders ListViewWithDivider as an Android ListView with a one-density-pixel divider in the
 * element's DividerColor. It can also disable the tap highlight.
 */
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Melvidex.Mobile.Views.CustomRenderers;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class ListViewWithDividerRenderer : ListViewRenderer
	{
		protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.ListView> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				// The divider and its height are set together here and again on every DividerColor
				// change.
				Control.Divider = new ColorDrawable(((ListViewWithDivider)Element).DividerColor.ToAndroid());
				Control.DividerHeight = AndroidConverters.ConvertDPToPixels(1);

				// A transparent selector leaves taps with no visible highlight.
				if (((ListViewWithDivider)Element).AndroidNonClickable)
				{
					Control.Selector = new ColorDrawable(Xamarin.Forms.Color.Transparent.ToAndroid());
				}
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == ListViewWithDivider.DividerColorProperty.PropertyName)
			{
				Control.Divider = new ColorDrawable(((ListViewWithDivider)Element).DividerColor.ToAndroid());
				Control.DividerHeight = AndroidConverters.ConvertDPToPixels(1);
			}
		}
	}
}
