/*
 * Overwrites a file in place with random bytes three times and then deletes it. Also supplies a
 * RelativeLayout subclass that wraps each non-null background before the base class stores it.
 * SecureDelete refills one random buffer per pass and writes it from the start of the file up to
 * the current length, so the file never grows.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Android.Content;

namespace Melvidex.Mobile.Android.Helpers
{
    public static class SecureEraseHelper
    {
        /// <summary>
        /// Size of each overwrite chunk. Within one pass, the same 256 random bytes repeat across
        /// the whole file.
        /// </summary>
        private const int _bufferSize = 256;

        public static void SecureDelete(string path)
        {
            // A missing path is a silent no-op: nothing is overwritten or deleted.
            if (!File.Exists(path))
            {
                return;
            }

            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] @byte = new byte[_bufferSize];

                using (FileStream fileStream = new FileStream(path, FileMode.Open))
                {
                    for (int iteration = 0; iteration < 3; iteration++)
                    {
                        random.GetBytes(@byte);
                        fileStream.Seek(0, SeekOrigin.Begin);

                        int offset = 0;
                        // Full chunks are written only while a whole chunk ends strictly before
                        // the end. For a 600-byte file, writes start at 0 and 256, and the loop
                        // stops at offset 512 with 88 bytes left.
                        for (; offset + _bufferSize < fileStream.Length; offset += _bufferSize)
                        {
                            fileStream.Write(@byte, 0, _bufferSize);
                        }

                        // The tail writes exactly the bytes that are left, so the length stays the
                        // same. A 512-byte file gets a full 256-byte tail here, and an empty file
                        // gets no write at all.
                        var remainder = (int)(fileStream.Length - offset);
                        if (remainder > 0)
                        {
                            fileStream.Write(@byte, 0, remainder);
                        }
                    }
                }
            }
            // Runs only after both using blocks have closed the stream and the generator.
            File.Delete(path);
        }
    }

    /// <summary>
    /// Work around scaling issue when Notification Badges are enabled on IcLImage, IcLVideo, IcLChatLabel decendants
    /// http://forums.xamarin.com/discussion/26472/xamarin-forms-and-android-rendering-when-a-layout-has-to-be-scaled
    /// </summary>
    [global::Android.Runtime.Register("melvidex.mobile.android.helpers.RelativeLayoutHackWooo")]
    public class RelativeLayoutHackWooo : global::Android.Widget.RelativeLayout
    {
        public RelativeLayoutHackWooo(Context context) : base(context)
        {
        }

        /// <summary>
        /// Constructor the Xamarin runtime uses to wrap an existing Java instance.
        /// </summary>
        public RelativeLayoutHackWooo(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RelativeLayoutHackWooo(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayoutHackWooo(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public RelativeLayoutHackWooo(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public override global::Android.Graphics.Drawables.Drawable Background
        {
            get
            {
                return base.Background;
            }
            set
            {
                base.Background = hackDrawable(value);
            }
        }

        [Obsolete("deprecated")]
        public override void SetBackgroundDrawable(global::Android.Graphics.Drawables.Drawable background)
        {
            base.SetBackgroundDrawable(hackDrawable(background));
        }

        private global::Android.Graphics.Drawables.Drawable hackDrawable(global::Android.Graphics.Drawables.Drawable background)
        {
            // A null background stays null so it can still be cleared. Any other drawable becomes
            // the single layer of a HackLayerDrawable.
            return background == null ? null : new HackLayerDrawable(new global::Android.Graphics.Drawables.Drawable[] { background });
        }
    }

    public class HackLayerDrawable : global::Android.Graphics.Drawables.LayerDrawable
    {
        public HackLayerDrawable(global::Android.Graphics.Drawables.Drawable[] layers) : base(layers)
        {
        }

        public override bool GetPadding(global::Android.Graphics.Rect padding)
        {
            // Always reports zero padding and returns false, so the wrapped drawable contributes
            // no padding to the view.
            padding.Set(0, 0, 0, 0);
            return false;
        }
    }
}
