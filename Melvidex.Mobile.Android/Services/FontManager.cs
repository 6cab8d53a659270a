/*
 * Android implementation of the font-height contract: both methods start from the font's
 * scaled-pixel size, and the pixel variant also multiplies it by the display density.
 */
using Android.Views;
using Melvidex.Mobile.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Util;
using Android.App;

namespace Melvidex.Mobile.Android.Services
{
	public class FontManager : IFontManager
	{
		public double GetHeightDP(Font font)
		{
            return font.ToScaledPixel();
        }
        public double GetHeightPX(Font font) {
            var textSize = font.ToScaledPixel();
            DisplayMetrics m = global::Android.App.Application.Context.Resources.DisplayMetrics;
            // For example, a size of 12 at density 2.0 returns 24.
            return (textSize * m.Density);
        }
	}
}
