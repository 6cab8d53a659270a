using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using VALMEBEX.IceLink;

namespace Melvidex.Infrastructure.WebRTC
{
	/// <summary>
	/// The media a peer sends in a call: its video decoded with the OpenH264 decoder (001), shown in a view of its own.
	/// </summary>
	public class RemoteMedia
	{
		public RemoteMedia(Context context, string id, bool disableAudio, bool disableVideo)
		{
			Id = id;
			AudioDisabled = disableAudio;
			VideoDisabled = disableVideo;
			if (!disableVideo)
			{
				VideoDecoder = new VALMEBEX.IceLink.OpenH264.Decoder();
				View = new FrameLayout(context);
			}
		}

		public string Id { get; private set; }
		public bool AudioDisabled { get; private set; }
		public bool VideoDisabled { get; private set; }
		public bool AudioMuted { get; set; }
		public bool VideoMuted { get; set; }
		public VideoDecoder VideoDecoder { get; private set; }
		public FrameLayout View { get; private set; }

		public void Destroy()
		{
			VideoDecoder?.Destroy();
			VideoDecoder = null;
		}
	}

	/// <summary>
	/// The media of the peers in a call, by their id.
	/// </summary>
	public class RemoteMediaCollection : IEnumerable<RemoteMedia>
	{
		readonly Dictionary<string, RemoteMedia> _medias = new Dictionary<string, RemoteMedia>();

		public IEnumerable<RemoteMedia> Values
		{
			get { return _medias.Values; }
		}

		public RemoteMedia this[string id]
		{
			get { return _medias.TryGetValue(id, out var media) ? media : null; }
		}

		public void Add(RemoteMedia media)
		{
			_medias[media.Id] = media;
		}

		public bool Remove(string id)
		{
			var media = this[id];
			media?.Destroy();
			return _medias.Remove(id);
		}

		public IEnumerator<RemoteMedia> GetEnumerator()
		{
			return _medias.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
