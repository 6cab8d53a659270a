/*
 * Draws an unread-count badge as a bitmap and puts it on an ImageView, or hides the view when the
 * count is zero or less. A null view makes the call do nothing.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Melvidex.Mobile.Android
{
	public static class BadgeHelper
	{
		const int BadgeSizeDP = 18;

		/// <summary>
		/// Shows the count on the badge image, or hides the badge when there is nothing to count.
		/// </summary>
		public static void UpdateBadgeCount(int count, ImageView badge)
		{
			if (badge == null)
			{
				return;
			}

			if (count <= 0)
			{
				badge.Visibility = ViewStates.Gone;
				badge.ContentDescription = null;
				return;
			}

			// At a density of 2 the 18 dp badge is 36 px: a red circle of radius 18 at (18, 18),
			// and white text 21.6 px high with its baseline at 25.2 px.
			var size = AndroidConverters.ConvertDPToPixels(BadgeSizeDP);
			var bitmap = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
			var canvas = new Canvas(bitmap);
			var paint = new Paint(PaintFlags.AntiAlias) { Color = Color.Red };
			canvas.DrawCircle(size / 2f, size / 2f, size / 2f, paint);

			var text = count > 99 ? "99+" : count.ToString();
			paint.Color = Color.White;
			paint.TextSize = size * 0.6f;
			// Measuring the text width centres "7" or "99+" across the circle.
			canvas.DrawText(text, (size - paint.MeasureText(text)) / 2f, size * 0.7f, paint);

			badge.SetImageDrawable(new BitmapDrawable(badge.Resources, bitmap));
			badge.ContentDescription = text;
			badge.Visibility = ViewStates.Visible;
		}
	}
}
