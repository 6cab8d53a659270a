/*
 * Builds stretchable NinePatchDrawable objects at run time from an ordinary bitmap plus dp cap
 * insets. Create9GridImage loads the bitmap from a resource id and UpdateImage9Grid loads it from
 * a Xamarin.Forms ImageSource. Both convert the Thickness insets from dp to pixels and call
 * CreateNinePathWithCapInsets. That method turns the bottom and right insets into coordinates and
 * passes them to CreateNinePatchChunk, which writes the chunk bytes.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using System.IO;

namespace Melvidex.Mobile.Android.Views.CustomRenderers
{
    /// <summary>
    /// A class for creating NinePatch images.
    /// </summary>
    public static class NinePatchBitmapFactory
    {
        /// <summary>
        /// Written as the colour entry for each of the nine regions in the chunk.
        /// </summary>
        private const int NO_COLOR = 0x00000001;
        private const int TRANSPARENT_COLOR = 0x00000000;

        /// <summary>
        /// Create a 9 grid image with the specified resource id.
        /// </summary>
        /// <returns>The 9 grid image.</returns>
        /// <param name="resources">Resources.</param>
        /// <param name="resId">Res identifier.</param>
        /// <param name="edgeInset">Edge inset.</param>
        public static Drawable Create9GridImage(global::Android.Content.Res.Resources resources, int resId, Thickness edgeInset)
        {
            using (var bm = BitmapFactory.DecodeResource(resources, resId))
            {
                // The (int) cast truncates fractional dp before conversion, so an inset of 2.7 is
                // treated as 2.
                var topInset = AndroidConverters.ConvertDPToPixels((int)edgeInset.Top);
                var leftInset = AndroidConverters.ConvertDPToPixels((int)edgeInset.Left);
                var bottomInset = AndroidConverters.ConvertDPToPixels((int)edgeInset.Bottom);
                var rightInset = AndroidConverters.ConvertDPToPixels((int)edgeInset.Right);

                return CreateNinePathWithCapInsets(resources, bm, topInset, leftInset, bottomInset, rightInset);
            }
        }

        public static Drawable UpdateImage9Grid(global::Android.Content.Res.Resources resources, ImageSource imageSource, Thickness edgeInset)
        {
            if (imageSource == null)
            {
                return null;
            }

            // Blocks on .Result until the image handler finishes loading, and loads with the
            // application context rather than an activity.
            Bitmap bm = RendererHelpers.GetImageSourceHandler(imageSource).LoadImageAsync(imageSource, global::Android.App.Application.Context).Result;

            // A null source or a failed load yields null rather than a drawable.
            if (bm == null)
            {
                return null;
            }

            try
            {
                var topInset = AndroidConverters.ConvertDPToPixels((int)edgeInset.Top);
                var leftInset = AndroidConverters.ConvertDPToPixels((int)edgeInset.Left);
                var bottomInset = AndroidConverters.ConvertDPToPixels((int)edgeInset.Bottom);
                var rightInset = AndroidConverters.ConvertDPToPixels((int)edgeInset.Right);

                return CreateNinePathWithCapInsets(resources, bm, topInset, leftInset, bottomInset, rightInset);
            }
            finally
            {
                // Disposes bm on every path out of the try, including when building the drawable
                // throws.
                if (bm != null)
                {
                    bm.Dispose();
                    bm = null;
                }
            }
        }

        /// <summary>
        /// Create NinePatch image.
        /// </summary>
        /// <returns>The nine path with cap insets.</returns>
        /// <param name="res">Resources.</param>
        /// <param name="bitmap">Bitmap</param>
        /// <param name="top">Image top cap inset.</param>
        /// <param name="left">Image left cap inset.</param>
        /// <param name="bottom">Image bottom cap inset.</param>
        /// <param name="right">Image right cap inset.</param>
        public static NinePatchDrawable CreateNinePathWithCapInsets(global::Android.Content.Res.Resources res, Bitmap bitmap, int top, int left, int bottom, int right)
        {
            // The bottom and right insets become distances from the top and left edges. For a 100
            // by 60 bitmap with insets top 10, left 20, bottom 10, right 20, the chunk receives
            // top 10, left 20, bottom 50, right 80.
            byte[] chunk = CreateNinePatchChunk(top, left, bitmap.Height - bottom, bitmap.Width - right);

            // Passes an empty Rect as padding and no source name.
            return new NinePatchDrawable(res, bitmap, chunk, new Rect(), null);
        }

        private static byte[] CreateNinePatchChunk(
            int top, int left,
            int bottom, int right)
        {
            // BinaryWriter writes each int as four little-endian bytes, so each boundary value and
            // colour entry takes four bytes.
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // was translated
                writer.Write((byte)0x01);

                // divs size
                writer.Write((byte)2);
                // Together with the byte before it, these counts match the two boundary pairs and
                // nine colour entries written below.
                writer.Write((byte)2);
                writer.Write((byte)9);

                // Seven zero 32-bit values come before the boundaries; the drawable reads fields
                // by position, so adding or removing any write shifts every later field.
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);

                // paddings
                writer.Write(left);
                // Written left, right, top, bottom, although the method takes them as top, left,
                // bottom, right; right and bottom here are already the far coordinates computed in
                // CreateNinePathWithCapInsets.
                writer.Write(right);
                writer.Write(top);
                writer.Write(bottom);

                // regions
                writer.Write(NO_COLOR);
                writer.Write(NO_COLOR);
                writer.Write(NO_COLOR);
                writer.Write(NO_COLOR);
                writer.Write(NO_COLOR);
                writer.Write(NO_COLOR);
                writer.Write(NO_COLOR);
                writer.Write(NO_COLOR);
                writer.Write(NO_COLOR);

                // ToArray copies the bytes out before the using blocks dispose the writer and
                // stream.
                return stream.ToArray();
            }
        }
    }
}
