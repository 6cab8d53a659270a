namespace VALMEBEX.IceLink.CallStats
{
	/// <summary>
	/// Class defining URLs for different services and different other constant values.
	/// </summary>
	internal class Constant
	{
		/// <summary>
		/// Endpoint URIs
		/// </summary>
		internal static class Endpoint
		{
			/// <summary>
			/// URI for Authentication
			/// </summary>
			internal const string AuthBase = "https://auth.callstats.io";
			/// <summary>
			/// Authenticate endpoint
			/// </summary>
			internal const string Authenticate = "/authenticate";

			/// <summary>
			/// URIs for sending statistics messages
			/// </summary>
			internal static class Stats
			{
				/// <summary>
				/// URI for endpoint
				/// </summary>
				internal const string Base = "https://stats.callstats.io";
				/// <summary>
				/// Stats Endpoint
				/// </summary>
				internal const string Endpoint = "/v1/apps/{appID}/conferences/{confID}/{ucID}/stats";
			}

			/// <summary>
			/// URIs for Events
			/// </summary>
			internal static class Event
			{
				/// <summary>
				/// Endpoint of the events api
				/// </summary>
				internal const string Base = "https://events.callstats.io";
				/// <summary>
				/// Events for User
				/// </summary>
				internal static class UserAction
				{
					/// <summary>
					/// URI for joining a conference
					/// </summary>
					internal const string JoinConference = "/v1/apps/{0}/conferences/{1}";
					/// <summary>
					/// URI for Alive messages
					/// </summary>
					internal const string Alive = "/v1/apps/{0}/conferences/{1}/{2}/events/user/alive";
					/// <summary>
					/// URI for user details
					/// </summary>
					internal const string Details = "/v1/apps/{0}/conferences/{1}/{2}/events/userdetails";
					/// <summary>
					/// URI for sending Left message
					/// </summary>
					internal const string Left = "/v1/apps/{0}/conferences/{1}/{2}/events/user/left";
				}

				/// <summary>
				/// Events related to user Media
				/// </summary>
				internal static class UserMedia
				{
					/// <summary>
					/// URI for the list of connected devices
					/// </summary>
					internal const string ConnectedDevices = "/v1/apps/{0}/conferences/{1}/{2}/events/devices/list";
					/// <summary>
					/// URI for media actions
					/// </summary>
					internal const string Actions = "/v1/apps/{0}/conferences/{1}/{2}/events/media/actions";
				}

				/// <summary>
				/// Events for fabric
				/// </summary>
				internal static class Fabric
				{
					/// <summary>
					/// URI for FabricSetup message
					/// </summary>
					internal const string Setup = "/v1/apps/{0}/conferences/{1}/{2}/events/fabric/setup";
					/// <summary>
					/// URI for FabricSetupFailed message
					/// </summary>
					internal const string SetupFailed = "/v1/apps/{0}/conferences/{1}/{2}/events/fabric/setupfailed";
					/// <summary>
					/// URI for FabricTerminated message
					/// </summary>
					internal const string Terminated = "/v1/apps/{0}/conferences/{1}/{2}/events/fabric/terminated";
					/// <summary>
					/// URI for FabricStateChange message
					/// </summary>
					internal const string StateChange = "/v1/apps/{0}/conferences/{1}/{2}/events/fabric/statechange";
					/// <summary>
					/// URI for FabricStateChange message when connections is dropped/disconnected/timedout unintentionally
					/// </summary>
					internal const string Dropped = "/v1/apps/{0}/conferences/{1}/{2}/events/fabric/status";
					/// <summary>
					/// URI for fabric actions
					/// </summary>
					internal const string Action = "/v1/apps/{0}/conferences/{1}/{2}/events/fabric/actions";
				}

				/// <summary>
				/// Special events that we want to be pumped
				/// </summary>
				internal static class Special
				{
					/// <summary>
					/// URI for feedback
					/// </summary>
					internal const string Feedback = "/v1/apps/{0}/conferences/{1}/{2}/events/feedback";
					/// <summary>
					/// URI for dominant speaker
					/// </summary>
					internal const string DominantSpeaker = "/v1/apps/{0}/conferences/{1}/{2}/events/dominantspeaker";
					/// <summary>
					/// URI for SDP
					/// </summary>
					internal const string SDP = "/v1/apps/{0}/conferences/{1}/{2}/events/sdp";
					/// <summary>
					/// This is the URI for SSRC map event
					/// </summary>
					internal const string SSRCMap = "/v1/apps/{0}/conferences/{1}/{2}/events/ssrcmap";
				}

				/// <summary>
				/// Statistics
				/// </summary>
				internal static class Statistics
				{
					/// <summary>
					/// URI for conference statistics
					/// </summary>
					internal const string Conference = "/v1/apps/{0}/conferences/{1}/{2}/stats";
					/// <summary>
					/// URI for system statistics
					/// </summary>
					internal const string System = "/v1/apps/{0}/conferences/{1}/{2}/stats/system";
				}
			}
		}

		/// <summary>
		/// Request Body Constants
		/// </summary>
		internal static class Request
		{
			/// <summary>
			/// Fabric constants
			/// </summary>
			internal static class Fabric
			{
				/// <summary>
				/// Event type
				/// </summary>
				internal static class EventType
				{
					/// <summary>
					/// fabricSetup event type
					/// </summary>
					internal const string FabricSetup = "fabricSetup";
					/// <summary>
					/// fabricSetupFailed event type
					/// </summary>
					internal const string FabricSetupFailed = "fabricSetupFailed";
					/// <summary>
					/// fabricTerminated event type
					/// </summary>
					internal const string FabricTerminated = "fabricTerminated";
				}

				/// <summary>
				/// Transmission direction of media
				/// </summary>
				internal class TransmissionDirection
				{
					/// <summary>
					/// Data is transmitted from local endpoint to the remote
					/// </summary>
					internal const string SendOnly = "sendonly";
					/// <summary>
					/// Data is received from remote endpoint to the local
					/// </summary>
					internal const string ReceiveOnly = "receiveonly";
					/// <summary>
					/// Data is transmitted both direction
					/// </summary>
					internal const string SendReceive = "sendrecv";
				}

				/// <summary>
				/// Transmission Protocol
				/// </summary>
				internal static class Protocol
				{
					/// <summary>
					/// TCP Protocol
					/// </summary>
					internal const string Tcp = "tcp";
					/// <summary>
					/// UDP Protocol
					/// </summary>
					internal const string Udp = "udp";
				}

				/// <summary>
				/// Remote End Point Type
				/// </summary>
				internal class RemoteEndPoint
				{
					/// <summary>
					/// When the remote end point is peer
					/// </summary>
					internal const string Peer = "peer";
					/// <summary>
					/// When the remote end point is server
					/// </summary>
					internal const string server = "server";
				}

				/// <summary>
				/// Different candidate types considered by CallStats
				/// </summary>
				internal class CandidateType
				{
					/// <summary>
					/// Host candidate type
					/// </summary>
					internal const string Host = "host";
					/// <summary>
					/// Reflexive candidate type
					/// </summary>
					internal const string SrFlx = "srflx";
					/// <summary>
					/// Peer reflexive candidate type
					/// </summary>
					internal const string PrFlx = "prflx";
					/// <summary>
					/// Relayed candidate type
					/// </summary>
					internal const string Relay = "relay";

					// CallStats native candidate type
					/// <summary>
					/// Native Stun candidate
					/// </summary>
					internal const string Stun = "stun";
					/// <summary>
					/// Native ServerReflexive candidate
					/// </summary>
					internal const string ServerReflexive = "serverreflexive";
					/// <summary>
					/// Native peerReflexive candidate
					/// </summary>
					internal const string PeerReflexive = "peerreflexive";
					/// <summary>
					/// Native Turn candidate
					/// </summary>
					internal const string Turn = "turn";
					/// <summary>
					/// Native Relayed candidate type
					/// </summary>
					internal const string Relayed = "relayed";
					/// <summary>
					/// Native Local candidate type
					/// </summary>
					internal const string Local = "local";
				}
			}
		}
	}
}
