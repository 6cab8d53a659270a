// Stands in for the IceLink SDK: the video stream of a connection. The local media's H.264 frames go out over the
// connection; frames that come in go to the remote decoder, and its key frame requests go back to the sender.
using System;

namespace VALMEBEX.IceLink
{
	public class VideoStream : IVideoOutput
	{
		readonly object _ReceiveLock = new object();
		bool _Closed;

		/// <summary>
		/// The frames that came in, raised to the remote decoder.
		/// </summary>
		public event Action<VideoFrame> OnRaiseFrame;

		/// <summary>
		/// The media whose frames are sent, or null when the stream only receives.
		/// </summary>
		public LocalMedia LocalMedia { get; private set; }

		/// <summary>
		/// The decoder of the frames received, or null when the stream only sends.
		/// </summary>
		public VideoDecoder RemoteDecoder { get; private set; }

		internal Connection Connection { get; set; }

		public VideoStream(LocalMedia localMedia, VideoDecoder remoteDecoder)
		{
			LocalMedia = localMedia;
			RemoteDecoder = remoteDecoder;
			if (localMedia != null)
			{
				localMedia.OnRaiseFrame += Send;
			}
			if (remoteDecoder != null)
			{
				remoteDecoder.AddInput(this);
			}
		}

		void Send(VideoFrame frame)
		{
			var connection = Connection;
			var buffer = frame.GetBuffer(new H264.Format());
			if (connection != null && buffer != null)
			{
				connection.SendVideo(buffer);
			}
		}

		internal void Receive(VideoFrame frame)
		{
			lock (_ReceiveLock)
			{
				var handler = OnRaiseFrame;
				if (!_Closed && handler != null)
				{
					handler(frame);
				}
			}
		}

		/// <summary>
		/// The remote decoder asks for a key frame: the request goes to the sender.
		/// </summary>
		public void ReceiveKeyFrameRequest(string reason)
		{
			var connection = Connection;
			if (connection != null)
			{
				connection.SendKeyFrameRequest();
			}
		}

		/// <summary>
		/// Stops sending and receiving; returns when no received frame is in the decoder.
		/// </summary>
		internal void Close()
		{
			if (LocalMedia != null)
			{
				LocalMedia.OnRaiseFrame -= Send;
			}
			lock (_ReceiveLock)
			{
				_Closed = true;
			}
		}

		internal Error ProcessSdpMediaDescription(Sdp.MediaDescription mediaDescription, bool isOffer, bool isLocalDescription)
		{
			var encoder = LocalMedia == null ? null : LocalMedia.VideoEncoder;
			var error = encoder == null ? null : encoder.ProcessSdpMediaDescription(mediaDescription, isOffer, isLocalDescription);
			return error ?? (RemoteDecoder == null ? null : RemoteDecoder.ProcessSdpMediaDescription(mediaDescription, isOffer, isLocalDescription));
		}
	}
}
