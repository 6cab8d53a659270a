using Android.Content;
using Android.Views;
using VALMEBEX.IceLink;
using VALMEBEX.IceLink.Android;
using VALMEBEX.IceLink.OpenH264;

namespace Melvidex.Infrastructure.WebRTC
{
    /// <summary>
    /// The device camera and microphone, and the surface view of the camera's preview. Camera frames are encoded to H.264 by OpenH264.
    /// </summary>
    public class LocalCameraMedia : LocalMedia
    {
        public LocalCameraMedia(Context context, bool disableAudio, bool disableVideo)
            : base(disableAudio, disableVideo)
        {
            View = new SurfaceView(context);
        }

        public View View { get; private set; }

        public View GetView()
        {
            return View;
        }

        protected override VideoSource CreateVideoSource()
        {
            return new CameraSource((SurfaceView)View, new VideoConfig(640, 480, 15));
        }

        protected override VideoEncoder CreateH264Encoder()
        {
            return new Encoder();
        }
    }
}
