// Stands in for the IceLink SDK: a session description, its SDP message and the parts of it read by Melvidex's parts.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace VALMEBEX.IceLink
{
	public enum SessionDescriptionType { Offer, Answer }

	public class SessionDescription
	{
		public SessionDescriptionType Type { get; set; }

		public Sdp.Message SdpMessage { get; set; }

		/// <summary>
		/// Decides which offer wins when both sides offer at once.
		/// </summary>
		public string TieBreaker { get; set; }

		public bool IsOffer
		{
			get { return Type == SessionDescriptionType.Offer; }
		}

		/// <summary>
		/// Reads {"type": "offer" or "answer", "sdpMessage": "&lt;SDP text&gt;"}.
		/// </summary>
		public static SessionDescription FromJson(string json)
		{
			using (var document = JsonDocument.Parse(json))
			{
				var root = document.RootElement;
				JsonElement type;
				return new SessionDescription
				{
					Type = root.TryGetProperty("type", out type) && type.ValueKind == JsonValueKind.String && type.GetString() == "answer" ? SessionDescriptionType.Answer : SessionDescriptionType.Offer,
					SdpMessage = Sdp.Message.Parse(root.GetProperty("sdpMessage").GetString())
				};
			}
		}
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
		/// <summary>
		/// The o= line's value.
		/// </summary>
		public string Origin { get; set; }

		/// <summary>
		/// The session-level attribute lines without "a=".
		/// </summary>
		public List<string> Attributes { get; private set; } = new List<string>();

		public MediaDescription[] MediaDescriptions { get; set; } = new MediaDescription[0];

		/// <summary>
		/// Reads the o= line, the session's a= lines, and the m= sections with the a= lines under each.
		/// </summary>
		public static Message Parse(string sdp)
		{
			var message = new Message();
			var mediaDescriptions = new List<MediaDescription>();
			foreach (var rawLine in sdp.Split('\n'))
			{
				var line = rawLine.TrimEnd('\r');
				if (line.StartsWith("o="))
				{
					message.Origin = line.Substring(2);
				}
				else if (line.StartsWith("m="))
				{
					mediaDescriptions.Add(new MediaDescription { Media = Media.Parse(line.Substring(2)) });
				}
				else if (line.StartsWith("a="))
				{
					(mediaDescriptions.Count > 0 ? mediaDescriptions[mediaDescriptions.Count - 1].Attributes : message.Attributes).Add(line.Substring(2));
				}
			}
			message.MediaDescriptions = mediaDescriptions.ToArray();
			return message;
		}

		/// <summary>
		/// The value of the first session-level attribute of that name ("ice-ufrag" for "a=ice-ufrag:x"), or null.
		/// </summary>
		public string GetAttributeValue(string name)
		{
			return MediaDescription.GetAttributeValue(Attributes, name);
		}

		/// <summary>
		/// Writes the SDP text.
		/// </summary>
		public override string ToString()
		{
			var sdp = new StringBuilder();
			sdp.Append("v=0\r\no=").Append(Origin).Append("\r\ns=-\r\nt=0 0\r\n");
			foreach (var attribute in Attributes)
			{
				sdp.Append("a=").Append(attribute).Append("\r\n");
			}
			foreach (var mediaDescription in MediaDescriptions)
			{
				sdp.Append(mediaDescription);
			}
			return sdp.ToString();
		}
	}

	public class Media
	{
		/// <summary>
		/// "audio", "video" or "application".
		/// </summary>
		public string MediaType { get; set; }

		/// <summary>
		/// What follows the media type on the m= line: port, protocol and formats.
		/// </summary>
		public string Transport { get; set; }

		public static Media Parse(string value)
		{
			var space = value.IndexOf(' ');
			return new Media { MediaType = space < 0 ? value : value.Substring(0, space), Transport = space < 0 ? "" : value.Substring(space + 1) };
		}

		public override string ToString()
		{
			return MediaType + " " + Transport;
		}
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
