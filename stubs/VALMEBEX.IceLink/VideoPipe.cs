// Stands in for the IceLink SDK: the video pipeline (sources, encoders, decoders) that moves frames from inputs to outputs.
using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink
{
	/// <summary>
	/// Something that raises video frames, and takes key frame requests from the elements it feeds.
	/// </summary>
	public interface IVideoOutput
	{
		event Action<VideoFrame> OnRaiseFrame;

		void ReceiveKeyFrameRequest(string reason);
	}

	/// <summary>
	/// A pipeline element: takes frames in its input format from its inputs and raises frames to its outputs.
	/// </summary>
	public abstract class VideoPipe : IVideoOutput
	{
		readonly List<IVideoOutput> _Inputs = new List<IVideoOutput>();
		bool _Destroyed;

		public event Action<VideoFrame> OnRaiseFrame;

		public VideoFormat InputFormat { get; private set; }

		public VideoFormat OutputFormat { get; private set; }

		public abstract string Label { get; }

		protected VideoPipe(VideoFormat inputFormat, VideoFormat outputFormat)
		{
			InputFormat = inputFormat;
			OutputFormat = outputFormat;
		}

		public void AddInput(IVideoOutput input)
		{
			_Inputs.Add(input);
			input.OnRaiseFrame += ProcessFrame;
		}

		/// <summary>
		/// Processes a frame that holds a buffer in the input format.
		/// </summary>
		public void ProcessFrame(VideoFrame frame)
		{
			var buffer = _Destroyed ? null : frame.GetBuffer(InputFormat);
			if (buffer != null)
			{
				DoProcessFrame(frame, buffer);
			}
		}

		protected abstract void DoProcessFrame(VideoFrame frame, VideoBuffer inputBuffer);

		protected void RaiseFrame(VideoFrame frame)
		{
			var handler = OnRaiseFrame;
			if (handler != null)
			{
				handler(frame);
			}
		}

		/// <summary>
		/// Asks the inputs for a key frame.
		/// </summary>
		protected void SendKeyFrameRequest(string reason)
		{
			foreach (var input in _Inputs)
			{
				input.ReceiveKeyFrameRequest(reason);
			}
		}

		public virtual void ReceiveKeyFrameRequest(string reason)
		{
			SendKeyFrameRequest(reason);
		}

		/// <summary>
		/// Negotiates the element's format against an m= section of a session description.
		/// </summary>
		public Error ProcessSdpMediaDescription(Sdp.MediaDescription mediaDescription, bool isOffer, bool isLocalDescription)
		{
			return DoProcessSdpMediaDescription(mediaDescription, isOffer, isLocalDescription);
		}

		protected virtual Error DoProcessSdpMediaDescription(Sdp.MediaDescription mediaDescription, bool isOffer, bool isLocalDescription)
		{
			return null;
		}

		public void Destroy()
		{
			if (!_Destroyed)
			{
				_Destroyed = true;
				DoDestroy();
			}
		}

		protected abstract void DoDestroy();
	}

	public abstract class VideoEncoder : VideoPipe
	{
		protected VideoEncoder(VideoFormat inputFormat, VideoFormat outputFormat)
			: base(inputFormat, outputFormat)
		{
		}

		public virtual bool ForceKeyFrame { get; set; }

		/// <summary>
		/// The maximum output bitrate in bits per second, or -1 when unset.
		/// </summary>
		public virtual int MaxOutputBitrate { get; set; } = -1;

		/// <summary>
		/// An encoder answers a key frame request with a key frame.
		/// </summary>
		public override void ReceiveKeyFrameRequest(string reason)
		{
			Log.Debug("Key frame requested: " + reason);
			ForceKeyFrame = true;
		}
	}

	public abstract class VideoDecoder : VideoPipe
	{
		protected VideoDecoder(VideoFormat inputFormat, VideoFormat outputFormat)
			: base(inputFormat, outputFormat)
		{
		}

		/// <summary>
		/// Holds decoding back until a key frame comes in.
		/// </summary>
		public bool DelayDecode { get; set; }

		protected override void DoProcessFrame(VideoFrame frame, VideoBuffer inputBuffer)
		{
			if (DelayDecode && IsKeyFrame(inputBuffer.DataBuffer))
			{
				DelayDecode = false;
			}
		}

		protected virtual bool IsKeyFrame(DataBuffer dataBuffer)
		{
			return false;
		}
	}
}
