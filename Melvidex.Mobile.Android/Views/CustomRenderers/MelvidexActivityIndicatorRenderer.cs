/*
 * Replaces the Forms image with an ImageView that plays a frame animation. Each frame is shown for
 * the element's AnimationFrameLength.
 */
using System;
using Android.Graphics.Drawables;
using Android.Widget;
using Melvidex.Mobile.Views.CustomRenderers;
using Xamarin.Forms.Platform.Android;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
	public class MelvidexActivityIndicatorRenderer : ImageRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Image> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				var dice = new ImageView(Context);

				SetNativeControl(dice);

				Control.SetScaleType(ImageView.ScaleType.Center);
				// The resource must produce an AnimationDrawable, because the cast below depends
				// on it.
				Control.SetImageResource(Resource.Drawable.activityIndicatorAnimation);

				// Truncated to int milliseconds, so 100.7 becomes 100.
				var frameRate = (int)((MelvidexActivityIndicator)Element).AnimationFrameLength;
				var animation = (AnimationDrawable)Control.Drawable;

				// Five frames are appended after whatever frames the resource already defines.
				animation.AddFrame(Resources.GetDrawable(Resource.Drawable.activityIndicatorAnimation1), frameRate);
				animation.AddFrame(Resources.GetDrawable(Resource.Drawable.activityIndicatorAnimation2), frameRate);
				animation.AddFrame(Resources.GetDrawable(Resource.Drawable.activityIndicatorAnimation3), frameRate);
				animation.AddFrame(Resources.GetDrawable(Resource.Drawable.activityIndicatorAnimation4), frameRate);
				animation.AddFrame(Resources.GetDrawable(Resource.Drawable.activityIndicatorAnimation5), frameRate);

				// Start the animation once the view has processed the posted action, otherwise it does not start at all
				Control.Post(new Action(() =>
				{
					// The renderer may be torn down before the posted action runs, so Control and
					// its drawable are checked again here.
					if (Control != null)
					{
						var animation1 = (AnimationDrawable)Control.Drawable;

						if (animation1 != null)
						{
							animation1.Start();
						}
					}
				}));
			}
		}
	}
}
