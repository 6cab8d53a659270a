// Stands in for the IceLink SDK: the statistics a connection reports (W3C WebRTC stats in IceLink's shape).
using System;

namespace VALMEBEX.IceLink
{
	public abstract class BaseStats
	{
		public string Id { get; set; } = Guid.NewGuid().ToString();

		public DateTime Timestamp { get; set; } = DateTime.UtcNow;
	}

	public class ConnectionStats : BaseStats
	{
		public MediaStreamStats[] MediaStreams { get; set; } = new MediaStreamStats[0];
	}

	public class MediaStreamStats : BaseStats
	{
		public StreamType Type { get; set; }

		public TransportStats Transport { get; set; }

		public MediaSenderStats Sender { get; set; }

		public MediaReceiverStats Receiver { get; set; }
	}

	public class TransportStats : BaseStats
	{
		public long BytesSent { get; set; }

		public long BytesReceived { get; set; }

		public CandidateStats[] LocalCandidates { get; set; } = new CandidateStats[0];

		public CandidateStats[] RemoteCandidates { get; set; } = new CandidateStats[0];

		public CandidatePairStats[] CandidatePairs { get; set; } = new CandidatePairStats[0];

		public CandidatePairStats ActiveCandidatePair { get; set; }

		public CertificateStats LocalCertificate { get; set; }

		public CertificateStats RemoteCertificate { get; set; }
	}

	public class CertificateStats : BaseStats
	{
		public string Fingerprint { get; set; }
	}

	public class CandidateStats : BaseStats
	{
		public string IPAddress { get; set; }

		public int Port { get; set; }

		public ProtocolType Protocol { get; set; }

		public CandidateType Type { get; set; }

		public long Priority { get; set; }
	}

	public class CandidatePairStats : BaseStats
	{
		public string LocalCandidateId { get; set; }

		public string RemoteCandidateId { get; set; }

		public CandidatePairState State { get; set; }

		public long Priority { get; set; }

		public bool Nominated { get; set; }

		public long BytesSent { get; set; }

		public long BytesReceived { get; set; }

		public double TotalRoundTripTime { get; set; }

		public double CurrentRoundTripTime { get; set; }

		public long RequestsSent { get; set; }

		public long ResponsesReceived { get; set; }

		public long ConsentRequestsSent { get; set; }
	}

	public class MediaTrackStats : BaseStats
	{
		public long FramesSent { get; set; }

		public long FramesReceived { get; set; }

		public long FramesDecoded { get; set; }

		public long FramesDropped { get; set; }

		public int FrameWidth { get; set; }

		public int FrameHeight { get; set; }
	}

	public class CodecStats : BaseStats
	{
		public string Name { get; set; }

		public CodecType CodecType { get; set; }

		public int PayloadType { get; set; }

		public int ClockRate { get; set; }
	}

	public abstract class MediaComponentStats : BaseStats
	{
		public long SynchronizationSource { get; set; }

		public MediaTrackStats Track { get; set; }

		public CodecStats Codec { get; set; }

		public long FirCount { get; set; }

		public long PliCount { get; set; }

		public long NackCount { get; set; }
	}

	public class MediaSenderStats : MediaComponentStats
	{
		public long PacketsSent { get; set; }

		public long BytesSent { get; set; }
	}

	public class MediaReceiverStats : MediaComponentStats
	{
		public long PacketsReceived { get; set; }

		public long BytesReceived { get; set; }

		public long PacketsLost { get; set; }

		public int Jitter { get; set; }

		public long SliCount { get; set; }
	}
}
