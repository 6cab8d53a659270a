// Stands in for the IceLink SDK: a session description, its SDP message and the parts of it read by Melvidex's parts.
using System.Collections.Generic;

namespace VALMEBEX.IceLink
{
	public enum SessionDescriptionType { Offer, Answer }

	public class SessionDescription
	{
		public SessionDescriptionType Type { get; set; }

		public Sdp.Message SdpMessage { get; set; }
	}
}

namespace VALMEBEX.IceLink.Sdp
{
	public static class MediaType
	{
		public static string FromStreamType(StreamType type)
		{
			return type.ToString();
		}
	}

	public class Message
	{
		public MediaDescription[] MediaDescriptions { get; set; } = new MediaDescription[0];

		/// <summary>
		/// Reads the m= sections of an SDP text and the a= lines under each.
		/// </summary>
		public static Message Parse(string sdp)
		{
			var mediaDescriptions = new List<MediaDescription>();
			foreach (var rawLine in sdp.Split('\n'))
			{
				var line = rawLine.TrimEnd('\r');
				if (line.StartsWith("m="))
				{
					mediaDescriptions.Add(new MediaDescription { Media = new Media { MediaType = line.Substring(2).Split(' ')[0] } });
				}
				else if (line.StartsWith("a=") && mediaDescriptions.Count > 0)
				{
					mediaDescriptions[mediaDescriptions.Count - 1].Attributes.Add(line.Substring(2));
				}
			}
			return new Message { MediaDescriptions = mediaDescriptions.ToArray() };
		}
	}

	public class Media
	{
		/// <summary>
		/// "audio", "video" or "application".
		/// </summary>
		public string MediaType { get; set; }
	}
}

namespace VALMEBEX.IceLink.Sdp.Rtp
{
	/// <summary>
	/// An "a=ssrc:&lt;ssrc&gt; &lt;name&gt;:&lt;value&gt;" attribute.
	/// </summary>
	public class SsrcAttribute
	{
		public long SynchronizationSource { get; set; }

		public string Name { get; set; }

		public string Value { get; set; }
	}
}
