using Android.Content;
using Android.Views;
using VALMEBEX.IceLink;

namespace Melvidex.Infrastructure.WebRTC
{
	/// <summary>
	/// The device's camera and microphone, encoded with the OpenH264 encoder (001). The camera shows in a surface view;
	/// its inputs are the back and front cameras.
	/// </summary>
	public class LocalCameraMedia : LocalMedia
	{
		static readonly SourceInput[] CameraInputs =
		{
			new SourceInput("0", "Back camera"),
			new SourceInput("1", "Front camera")
		};

		public LocalCameraMedia(Context context, bool disableAudio, bool disableVideo) : base(context, disableAudio, disableVideo)
		{
			VideoSourceInput = CameraInputs[1];
		}

		public SourceInput VideoSourceInput { get; private set; }

		protected override VideoEncoder CreateH264Encoder()
		{
			return new VALMEBEX.IceLink.OpenH264.Encoder();
		}

		protected override View CreateView()
		{
			return new SurfaceView(Context);
		}

		public Future<SourceInput[]> GetVideoSourceInputs()
		{
			var promise = new Promise<SourceInput[]>();
			promise.Resolve(CameraInputs);
			return promise;
		}

		public Future<object> ChangeVideoSourceInput(SourceInput input)
		{
			var promise = new Promise<object>();
			VideoSourceInput = input;
			VideoEncoder?.ReceiveKeyFrameRequest("video source input changed");
			promise.Resolve(null);
			return promise;
		}
	}
}
