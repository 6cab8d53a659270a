using Android.Content;
using Android.Views;
using VALMEBEX.IceLink;

namespace Melvidex.Infrastructure.WebRTC
{
	/// <summary>
	/// The media this device sends in a call: its audio, its video through an H.264 encoder, and the view that shows it.
	/// </summary>
	public abstract class LocalMedia
	{
		protected LocalMedia(Context context, bool disableAudio, bool disableVideo)
		{
			Context = context;
			AudioDisabled = disableAudio;
			VideoDisabled = disableVideo;
		}

		protected Context Context { get; private set; }

		public bool AudioDisabled { get; private set; }
		public bool VideoDisabled { get; private set; }
		public bool AudioMuted { get; set; }
		public bool VideoMuted { get; set; }
		public bool IsStarted { get; private set; }

		public VideoEncoder VideoEncoder { get; private set; }

		public View View { get; protected set; }

		public View GetView()
		{
			return View;
		}

		protected abstract VideoEncoder CreateH264Encoder();

		protected abstract View CreateView();

		public Future<LocalMedia> Start()
		{
			var promise = new Promise<LocalMedia>();
			if (!IsStarted)
			{
				if (!VideoDisabled)
				{
					VideoEncoder = CreateH264Encoder();
					View = CreateView();
				}
				IsStarted = true;
			}
			promise.Resolve(this);
			return promise;
		}

		public Future<LocalMedia> Stop()
		{
			var promise = new Promise<LocalMedia>();
			if (IsStarted)
			{
				VideoEncoder?.Destroy();
				VideoEncoder = null;
				IsStarted = false;
			}
			promise.Resolve(this);
			return promise;
		}
	}
}
