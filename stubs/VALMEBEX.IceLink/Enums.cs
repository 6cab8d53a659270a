// Stands in for the IceLink SDK: the enumerations of connection and statistics states that Melvidex's parts name.
namespace VALMEBEX.IceLink
{
	public enum ConnectionState { New, Initializing, Connecting, Connected, Failing, Failed, Closing, Closed }

	public enum SignallingState { New, HaveLocalOffer, HaveRemoteOffer, Stable, Closed }

	public enum IceGatheringState { New, Gathering, Complete, Closing, Closed, Failed }

	public enum IceConnectionState { New, Checking, Connected, Completed, Disconnected, Failed, Closed }

	public enum CandidatePairState { Invalid, New, Frozen, Waiting, InProgress, Succeeded, Failed, Cancelled, ConnectivityLost, Closed }

	public enum CandidateType { Invalid, Host, ServerReflexive, PeerReflexive, Relayed, Unknown }

	public enum CodecType { Invalid, Encode, Decode }

	public enum ProtocolType { Invalid, UDP, TCP, TLS, Unknown }

	public enum StreamType { Audio, Video, Application }

	public enum OperatingSystem { Unknown, Android, iOS, Linux, MacOS, tvOS, watchOS, Windows }
}
