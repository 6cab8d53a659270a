// Stands in for the IceLink SDK: an ICE candidate attribute, "a=candidate:<foundation> <component> <protocol> <priority> <address> <port> typ <type> [tcptype <tcptype>]".
using System;
using System.Globalization;

namespace VALMEBEX.IceLink.Sdp.Ice
{
	public class CandidateAttribute
	{
		public string Foundation { get; set; }

		public int ComponentId { get; set; }

		/// <summary>
		/// "udp" or "tcp".
		/// </summary>
		public string Protocol { get; set; }

		public long Priority { get; set; }

		public string ConnectionAddress { get; set; }

		public int Port { get; set; }

		/// <summary>
		/// "host", "srflx", "prflx" or "relay".
		/// </summary>
		public string CandidateType { get; set; }

		/// <summary>
		/// For TCP: "active" (connects out, port 9), "passive" (listens) or "so".
		/// </summary>
		public string TcpType { get; set; }

		/// <summary>
		/// Reads the attribute's value, with or without its "candidate:" name.
		/// </summary>
		public static CandidateAttribute FromAttributeValue(string value)
		{
			var fields = (value.StartsWith("candidate:") ? value.Substring(10) : value).Split(' ');
			if (fields.Length < 8 || fields[6] != "typ")
			{
				throw new FormatException("Not an ICE candidate attribute: " + value);
			}
			var attribute = new CandidateAttribute
			{
				Foundation = fields[0],
				ComponentId = int.Parse(fields[1], CultureInfo.InvariantCulture),
				Protocol = fields[2].ToLowerInvariant(),
				Priority = long.Parse(fields[3], CultureInfo.InvariantCulture),
				ConnectionAddress = fields[4],
				Port = int.Parse(fields[5], CultureInfo.InvariantCulture),
				CandidateType = fields[7]
			};
			for (var i = 8; i + 1 < fields.Length; i += 2)
			{
				if (fields[i] == "tcptype")
				{
					attribute.TcpType = fields[i + 1];
				}
			}
			return attribute;
		}

		/// <summary>
		/// The attribute's value: "candidate:...".
		/// </summary>
		public string Value
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, "candidate:{0} {1} {2} {3} {4} {5} typ {6}{7}", Foundation, ComponentId, Protocol, Priority, ConnectionAddress, Port, CandidateType, TcpType == null ? "" : " tcptype " + TcpType);
			}
		}

		/// <summary>
		/// The SDP line: "a=candidate:...".
		/// </summary>
		public override string ToString()
		{
			return "a=" + Value;
		}
	}
}
