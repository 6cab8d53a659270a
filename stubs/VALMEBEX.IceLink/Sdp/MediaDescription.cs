// Stands in for the IceLink SDK: an SDP media description (an m= section), held as its attribute lines.
using System.Collections.Generic;

namespace VALMEBEX.IceLink.Sdp
{
	public class MediaDescription
	{
		/// <summary>
		/// The attribute lines without "a=", e.g. "fmtp:96 profile-level-id=42e01f;packetization-mode=1".
		/// </summary>
		public List<string> Attributes { get; private set; } = new List<string>();
	}
}
