
/*
 * Declares the contract for a WebRTC connection manager built on IceLink types: it holds the local
 * camera media, the remote media collection, session and name strings and per-media send and
 * receive flags, and exposes creating a connection for a peer, switching video inside an Android
 * layout, and starting or stopping local media as futures.
 */
using Plugin.CurrentActivity;
using Android.Content;

using VALMEBEX.IceLink;
using VALMEBEX.IceLink.Android;

using Xamarin.Forms;

namespace Melvidex.Infrastructure.WebRTC.Contracts
{
    public interface IConnectionManager
    {
        LocalCameraMedia LocalCameraMedia { get; set; }
        RemoteMediaCollection RemoteMedias { get; set; }
        string SessionId { get; set; }
        string Name { get; set; }
        bool EnableDataChannel { get; set; }
        bool EnableAudioSend { get; set; }
        bool EnableAudioReceive { get; set; }
        bool EnableVideoSend { get; set; }
        bool EnableVideoReceive { get; set; }
        bool IsRemoteVideoEnabled { get; set; }
        bool IsVideoToBeMutedDuringInit { get; set; }
        bool IsAudioToBeMutedDuringInit { get; set; }

        Connection CreateConnection(string _currentPeerId);
        void SetVideo(Context context, AbsoluteLayout container, bool isVideoMuted);
        Future<LocalMedia> StartLocalMedia(Context context, AbsoluteLayout container);
        Future<LocalMedia> StopLocalMedia();
    }
}
