// Stands in for the IceLink SDK: an SDP media description (an m= section), held as its attribute lines.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace VALMEBEX.IceLink.Sdp
{
	public class MediaDescription
	{
		public Media Media { get; set; }

		/// <summary>
		/// The attribute lines without "a=", e.g. "fmtp:96 profile-level-id=42e01f;packetization-mode=1".
		/// </summary>
		public List<string> Attributes { get; private set; } = new List<string>();

		/// <summary>
		/// The value of the first attribute of that name ("sendrecv" for "a=sendrecv", "1" for "a=mid:1"), or null.
		/// </summary>
		public string GetAttributeValue(string name)
		{
			return GetAttributeValue(Attributes, name);
		}

		internal static string GetAttributeValue(List<string> attributes, string name)
		{
			foreach (var attribute in attributes)
			{
				if (attribute == name || attribute.StartsWith(name + ":"))
				{
					return attribute.Length == name.Length ? attribute : attribute.Substring(name.Length + 1);
				}
			}
			return null;
		}

		/// <summary>
		/// The m= line and the a= lines under it.
		/// </summary>
		public override string ToString()
		{
			var sdp = new StringBuilder();
			sdp.Append("m=").Append(Media).Append("\r\n");
			foreach (var attribute in Attributes)
			{
				sdp.Append("a=").Append(attribute).Append("\r\n");
			}
			return sdp.ToString();
		}

		public Rtp.SsrcAttribute[] GetSsrcAttributes()
		{
			var ssrcAttributes = new List<Rtp.SsrcAttribute>();
			foreach (var attribute in Attributes)
			{
				var space = attribute.IndexOf(' ');
				if (!attribute.StartsWith("ssrc:") || space < 0)
				{
					continue;
				}
				var nameValue = attribute.Substring(space + 1);
				var colon = nameValue.IndexOf(':');
				ssrcAttributes.Add(new Rtp.SsrcAttribute
				{
					SynchronizationSource = long.Parse(attribute.Substring(5, space - 5), CultureInfo.InvariantCulture),
					Name = colon < 0 ? nameValue : nameValue.Substring(0, colon),
					Value = colon < 0 ? null : nameValue.Substring(colon + 1)
				});
			}
			return ssrcAttributes.ToArray();
		}
	}
}
