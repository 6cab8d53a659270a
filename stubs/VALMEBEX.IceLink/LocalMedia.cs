// Stands in for the IceLink SDK: local media (a video source feeding the H.264 encoder its subclass creates), video sources
// and their inputs.
using System;

namespace VALMEBEX.IceLink
{
	/// <summary>
	/// Local media. Started, its video source feeds its encoder; the encoded frames go out to the streams while video is not muted.
	/// There is no audio engine: audio is a muted flag only.
	/// </summary>
	public abstract class LocalMedia : IVideoOutput
	{
		readonly object _Lock = new object();
		VideoSource _VideoSource;
		VideoEncoder _VideoEncoder;

		public event Action<VideoFrame> OnRaiseFrame;

		public bool AudioMuted { get; set; }

		public bool VideoMuted { get; set; }

		/// <summary>
		/// Whether the media was made without video.
		/// </summary>
		public bool VideoDisabled { get; private set; }

		/// <summary>
		/// The encoder of the video frames, while started.
		/// </summary>
		public VideoEncoder VideoEncoder
		{
			get { return _VideoEncoder; }
		}

		protected LocalMedia(bool disableAudio, bool disableVideo)
		{
			VideoDisabled = disableVideo;
		}

		protected abstract VideoSource CreateVideoSource();

		protected abstract VideoEncoder CreateH264Encoder();

		public Future<LocalMedia> Start()
		{
			try
			{
				lock (_Lock)
				{
					if (!VideoDisabled && _VideoSource == null)
					{
						_VideoSource = CreateVideoSource();
						_VideoEncoder = CreateH264Encoder();
						_VideoEncoder.AddInput(_VideoSource);
						_VideoEncoder.OnRaiseFrame += RaiseFrame;
						_VideoSource.Start();
					}
				}
				return Promise<LocalMedia>.Resolved(this);
			}
			catch (Exception exception)
			{
				return Promise<LocalMedia>.Rejected(exception);
			}
		}

		/// <summary>
		/// Stops the source (no frame is in the encoder after it), then destroys the encoder.
		/// </summary>
		public Future<LocalMedia> Stop()
		{
			lock (_Lock)
			{
				if (_VideoSource != null)
				{
					_VideoSource.Stop();
					_VideoEncoder.Destroy();
					_VideoSource = null;
					_VideoEncoder = null;
				}
			}
			return Promise<LocalMedia>.Resolved(this);
		}

		public Future<SourceInput[]> GetVideoSourceInputs()
		{
			var source = _VideoSource;
			return Promise<SourceInput[]>.Resolved(source == null ? new SourceInput[0] : source.GetInputs());
		}

		public Future<object> ChangeVideoSourceInput(SourceInput input)
		{
			var source = _VideoSource;
			if (source == null)
			{
				return Promise<object>.Rejected(new InvalidOperationException("The local media has no video source."));
			}
			source.Input = input;
			ReceiveKeyFrameRequest("Video source input changed.");
			return Promise<object>.Resolved(null);
		}

		void RaiseFrame(VideoFrame frame)
		{
			var handler = OnRaiseFrame;
			if (handler != null && !VideoMuted)
			{
				handler(frame);
			}
		}

		/// <summary>
		/// A peer's key frame request goes to the encoder.
		/// </summary>
		public void ReceiveKeyFrameRequest(string reason)
		{
			lock (_Lock)
			{
				if (_VideoEncoder != null)
				{
					_VideoEncoder.ReceiveKeyFrameRequest(reason);
				}
			}
		}
	}

	/// <summary>
	/// A source of video frames, taken from one of its inputs.
	/// </summary>
	public abstract class VideoSource : IVideoOutput
	{
		public event Action<VideoFrame> OnRaiseFrame;

		public SourceInput Input { get; set; }

		public abstract SourceInput[] GetInputs();

		public abstract void Start();

		/// <summary>
		/// Stops raising frames; returns when no frame is on its way.
		/// </summary>
		public abstract void Stop();

		protected void RaiseFrame(VideoFrame frame)
		{
			var handler = OnRaiseFrame;
			if (handler != null)
			{
				handler(frame);
			}
		}

		public virtual void ReceiveKeyFrameRequest(string reason)
		{
		}
	}

	public class SourceInput
	{
		public string Id { get; private set; }

		public string Name { get; private set; }

		public SourceInput(string id, string name)
		{
			Id = id;
			Name = name;
		}
	}

	public class VideoConfig
	{
		public int Width { get; private set; }

		public int Height { get; private set; }

		public double FrameRate { get; private set; }

		public VideoConfig(int width, int height, double frameRate)
		{
			Width = width;
			Height = height;
			FrameRate = frameRate;
		}
	}
}
