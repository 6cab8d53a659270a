// Stands in for the IceLink SDK: an SDP media description (an m= section), held as its attribute lines.
using System.Collections.Generic;
using System.Globalization;

namespace VALMEBEX.IceLink.Sdp
{
	public class MediaDescription
	{
		public Media Media { get; set; }

		/// <summary>
		/// The attribute lines without "a=", e.g. "fmtp:96 profile-level-id=42e01f;packetization-mode=1".
		/// </summary>
		public List<string> Attributes { get; private set; } = new List<string>();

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
