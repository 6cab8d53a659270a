/*
 * Manages the media of a video call. StartLocalMedia replaces the camera and microphone media and
 * places its preview in the call page's native video layout, and CreateConnection builds an
 * IceLink connection per peer with a new remote view behind the preview. Each remote media stays
 * in RemoteMedias by connection id until its connection closes or fails, when its entry, view and
 * decoder go away. SetVideo must find the layout before any view can be placed, since AddView does
 * nothing without one.
 */
using System.Linq;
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
    /// Holds the local camera media, makes a connection with its remote media for each peer, and the DTLS certificate they share.
    /// The videos show in the native view of the call page's WebRTCView.
    /// </summary>
    public class ConnectionManager : IConnectionManager
    {
        /// <summary>
        /// Static, so every manager and connection uses the one certificate; it is made once and
        /// never replaced, and CreateConnection copies whatever certificate exists at that moment.
        /// </summary>
        private static Certificate _certificate;

        private Context _context;
        private global::Android.Widget.RelativeLayout _videoContainer;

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

        public static void GenerateCertificate()
        {
            if (_certificate == null)
            {
                _certificate = Certificate.GenerateCertificate();
            }
        }

        /// <summary>
        /// The remote view goes in at index 0, behind the local preview. Video is sent only when
        /// EnableVideoSend is set, and a remote media built with video receive off has no decoder
        /// to give the stream.
        /// </summary>
        public Connection CreateConnection(string _currentPeerId)
        {
            var remoteMedia = new RemoteMedia(_context, !EnableVideoReceive);
            remoteMedia.VideoMuted = !IsRemoteVideoEnabled;
            remoteMedia.View.Visibility = IsRemoteVideoEnabled ? ViewStates.Visible : ViewStates.Invisible;
            AddView(remoteMedia.View, 0);

            var videoStream = new VideoStream(EnableVideoSend ? LocalCameraMedia : null, remoteMedia.VideoDecoder);
            var connection = new Connection(videoStream)
            {
                ExternalId = _currentPeerId,
                LocalDtlsCertificate = _certificate
            };
            RemoteMedias.Add(connection.Id, remoteMedia);
            // On Closed or Failed the view is removed through the main thread, because Android
            // views may only be changed there.
            connection.OnStateChange += c =>
            {
                if (c.State == ConnectionState.Closed || c.State == ConnectionState.Failed)
                {
                    RemoteMedias.Remove(c.Id);
                    Device.BeginInvokeOnMainThread(() => RemoveView(remoteMedia.View));
                    remoteMedia.Destroy();
                }
            };
            return connection;
        }

        public void SetVideo(Context context, AbsoluteLayout container, bool isVideoMuted)
        {
            _context = context;
            // The WebRTCView is either the container's parent or one of its children. If neither
            // exists, or its native control is not a RelativeLayout, _videoContainer is null and
            // no view is added.
            var webRTCView = container?.Parent as WebRTCView ?? container?.Children.OfType<WebRTCView>().FirstOrDefault();
            _videoContainer = webRTCView?.NativeControl as global::Android.Widget.RelativeLayout;
            if (LocalCameraMedia != null)
            {
                LocalCameraMedia.VideoMuted = isVideoMuted;
                LocalCameraMedia.View.Visibility = isVideoMuted ? ViewStates.Invisible : ViewStates.Visible;
                // Index -1 appends the preview, so it lies above the remote views.
                AddView(LocalCameraMedia.View, -1);
            }
        }

        public Future<LocalMedia> StartLocalMedia(Context context, AbsoluteLayout container)
        {
            // Any earlier camera media is stopped and its view removed before the new one is made.
            StopLocalMedia();
            LocalCameraMedia = new LocalCameraMedia(context, !EnableAudioSend, !EnableVideoSend);
            LocalCameraMedia.AudioMuted = IsAudioToBeMutedDuringInit;
            SetVideo(context, container, IsVideoToBeMutedDuringInit);
            return LocalCameraMedia.Start();
        }

        public Future<LocalMedia> StopLocalMedia()
        {
            var localMedia = LocalCameraMedia;
            LocalCameraMedia = null;
            // With nothing running, an already resolved promise is returned, so callers can wait
            // on the result in either case.
            if (localMedia == null)
            {
                var promise = new Promise<LocalMedia>();
                promise.Resolve(null);
                return promise;
            }
            RemoveView(localMedia.View);
            return localMedia.Stop();
        }

        private void AddView(AView view, int index)
        {
            if (_videoContainer == null || view.Parent == _videoContainer)
            {
                return;
            }
            // A view can have only one parent, so it is taken off any other before being added.
            RemoveView(view);
            _videoContainer.AddView(view, index, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        private void RemoveView(AView view)
        {
            (view.Parent as ViewGroup)?.RemoveView(view);
        }
    }
}
