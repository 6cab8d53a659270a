using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Android.Content;
using Android.Views;
using Melvidex.Infrastructure.WebRTC.Contracts;
using Melvidex.Mobile.Views.CustomRenderers;
using VALMEBEX.IceLink;
using Xamarin.Forms;
using AView = Android.Views.View;

namespace Melvidex.Infrastructure.WebRTC
{
	/// <summary>
	/// Holds a call's media: the local camera and microphone, the peers' media, and the connection to each peer.
	/// The videos show in the native view of the call page's WebRTCView.
	/// </summary>
	public class ConnectionManager : IConnectionManager
	{
		static X509Certificate2 _certificate;
		global::Android.Widget.RelativeLayout _videoContainer;

		public LocalCameraMedia LocalCameraMedia { get; set; }
		public RemoteMediaCollection RemoteMedias { get; set; } = new RemoteMediaCollection();
		public string SessionId { get; set; }
		public string Name { get; set; }
		public bool EnableDataChannel { get; set; }
		public bool EnableAudioSend { get; set; }
		public bool EnableAudioReceive { get; set; }
		public bool EnableVideoSend { get; set; }
		public bool EnableVideoReceive { get; set; }
		public bool IsRemoteVideoEnabled { get; set; }
		public bool IsVideoToBeMutedDuringInit { get; set; }
		public bool IsAudioToBeMutedDuringInit { get; set; }

		/// <summary>
		/// The DTLS certificate of this device's calls (self-signed, ECDSA P-256), made once.
		/// </summary>
		public static X509Certificate2 Certificate
		{
			get { return _certificate; }
		}

		public static void GenerateCertificate()
		{
			if (_certificate != null)
			{
				return;
			}
			using (var key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				var request = new CertificateRequest("CN=Melvidex", key, HashAlgorithmName.SHA256);
				_certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
			}
		}

		public Connection CreateConnection(string _currentPeerId)
		{
			var remoteMedia = new RemoteMedia(global::Android.App.Application.Context, _currentPeerId, !EnableAudioReceive, !EnableVideoReceive);
			RemoteMedias.Remove(_currentPeerId);
			RemoteMedias.Add(remoteMedia);
			if (remoteMedia.View != null)
			{
				remoteMedia.View.Visibility = IsRemoteVideoEnabled ? ViewStates.Visible : ViewStates.Invisible;
				AddView(remoteMedia.View, 0);
			}

			var connection = new Connection();
			connection.ExternalId = _currentPeerId;
			return connection;
		}

		public void SetVideo(Context context, AbsoluteLayout container, bool isVideoMuted)
		{
			_videoContainer = container?.Children.OfType<WebRTCView>().FirstOrDefault()?.NativeControl as global::Android.Widget.RelativeLayout;
			var view = LocalCameraMedia?.GetView();
			if (view == null)
			{
				return;
			}
			view.Visibility = isVideoMuted ? ViewStates.Invisible : ViewStates.Visible;
			AddView(view, -1);
		}

		public Future<LocalMedia> StartLocalMedia(Context context, AbsoluteLayout container)
		{
			if (LocalCameraMedia == null)
			{
				LocalCameraMedia = new LocalCameraMedia(context, !EnableAudioSend, !EnableVideoSend);
			}
			LocalCameraMedia.AudioMuted = IsAudioToBeMutedDuringInit;
			LocalCameraMedia.VideoMuted = IsVideoToBeMutedDuringInit;

			var started = LocalCameraMedia.Start();
			SetVideo(context, container, IsVideoToBeMutedDuringInit);
			return started;
		}

		public Future<LocalMedia> StopLocalMedia()
		{
			var localMedia = LocalCameraMedia;
			LocalCameraMedia = null;
			foreach (var remoteMedia in RemoteMedias.ToList())
			{
				RemoveView(remoteMedia.View);
				RemoteMedias.Remove(remoteMedia.Id);
			}
			if (localMedia == null)
			{
				var none = new Promise<LocalMedia>();
				none.Resolve(null);
				return none;
			}
			RemoveView(localMedia.GetView());
			return localMedia.Stop();
		}

		void AddView(AView view, int index)
		{
			if (_videoContainer == null || view == null || view.Parent == _videoContainer)
			{
				return;
			}
			(view.Parent as ViewGroup)?.RemoveView(view);
			_videoContainer.AddView(view, index, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		void RemoveView(AView view)
		{
			(view?.Parent as ViewGroup)?.RemoveView(view);
		}
	}
}
