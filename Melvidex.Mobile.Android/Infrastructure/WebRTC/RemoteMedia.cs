using Android.Content;
using Android.Widget;
using VALMEBEX.IceLink;
using VALMEBEX.IceLink.OpenH264;

namespace Melvidex.Infrastructure.WebRTC
{
    /// <summary>
    /// A peer's media and the view that shows it. Its H.264 frames are decoded by OpenH264.
    /// </summary>
    public class RemoteMedia
    {
        public RemoteMedia(Context context, bool disableVideo)
        {
            View = new FrameLayout(context);
            if (!disableVideo)
            {
                VideoDecoder = new Decoder();
            }
        }

        public FrameLayout View { get; private set; }

        public bool VideoMuted { get; set; }

        public VideoDecoder VideoDecoder { get; private set; }

        public void Destroy()
        {
            if (VideoDecoder != null)
            {
                VideoDecoder.Destroy();
            }
        }
    }
}
