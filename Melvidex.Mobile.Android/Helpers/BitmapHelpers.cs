/*
 * Decodes image bytes, downsamples them toward a requested size, rotates the bitmap by an angle
 * picked from a device orientation reading, and re-encodes it as PNG bytes. LoadAndResizeBitmap
 * drives this and passes the decoded bitmap to RotateBitmap before compressing.
 */
using Android.Graphics;
using System.IO;

namespace Melvidex.Mobile.Android.Helpers
{
    public static class BitmapHelpers
    {
        public static byte[] LoadAndResizeBitmap(byte[] imageData, int width, int height, int deviceOrientationDegrees)
        {
            // First we get the dimensions of the image
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            // With InJustDecodeBounds set, this call fills only OutWidth and OutHeight and
            // allocates no pixels, so the size is known before the real decode.
            BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options); 
            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;

            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            int inSampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                // The divisor uses the shorter side and integer division: a 4000x3000 image with a
                // 1000x750 target gives 3000 / 750 = 4.
                inSampleSize = outWidth > outHeight
                                   ? outHeight / height
                                   : outWidth / width;
            }

            // Now we will load the image and have BitmapFactory resize it for us.
            options.InSampleSize = inSampleSize;
            // Must be reset, or the second decode would again return only bounds.
            options.InJustDecodeBounds = false;

            using (var bitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options))
            using (var rotatedBitmap = RotateBitmap(bitmap, deviceOrientationDegrees))
            using (var stream = new MemoryStream())
            {
                // PNG is lossless, so the encoder ignores the quality value of 90.
                rotatedBitmap.Compress(Bitmap.CompressFormat.Png, 90, stream);
                return stream.ToArray();
            }
        }

        public static Bitmap RotateBitmap(Bitmap source, int deviceOrientationDegrees)
        {
            Matrix matrix = new Matrix();
            // Readings from 315 up through 44, negatives included, map to a 90 degree turn.
            // Readings from 225 to 314 fall through, and the original bitmap is returned
            // unchanged.
            if (deviceOrientationDegrees >= 315 || deviceOrientationDegrees < 45)
            {
                matrix.PreRotate(90);
                source = Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, false);
            }
            else if (deviceOrientationDegrees >= 45 && deviceOrientationDegrees < 135)
            {
                matrix.PreRotate(180);
                source = Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, false);
            }
            else if (deviceOrientationDegrees >= 135 && deviceOrientationDegrees < 225)
            {
                matrix.PreRotate(270);
                source = Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, false);
            }
            else if(deviceOrientationDegrees >= 225)
            {
                //Top of the device looking down
            }
            return source;
        }
    }
}
