// Stands in for the IceLink SDK: a peer connection. Offer and answer are SDP (ICE credentials, DTLS fingerprint, the video
// m= section with its direction, H.264 format and candidates). ICE runs over TCP on this machine: the offerer listens (a
// passive host candidate, in its offer and trickled), the answerer connects to it (active) and proves it holds the offer
// with a check keyed by the offer's ICE password; frames, key frame requests and the goodbye then go over that link.
// There is no DTLS/SRTP and no audio engine. A connection may also be driven from outside (the device host, a test):
// each state set raises its event, and it reports the stats set on it, or once connected those of its link.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace VALMEBEX.IceLink
{
	public class Connection
	{
		const byte Check = 1, CheckAnswer = 2, Video = 3, KeyFrameRequest = 4, Goodbye = 5;

		ConnectionState _State;
		SignallingState _SignallingState;
		IceGatheringState _GatheringState;
		IceConnectionState _IceConnectionState;

		readonly object _Lock = new object();
		readonly object _SendLock = new object();
		readonly object _RaiseLock = new object(); // a state is set and raised before the next one is
		readonly VideoStream _VideoStream;
		readonly string _IceUfrag = NewToken(8);
		readonly string _IcePwd = NewToken(24);
		readonly List<Sdp.Ice.CandidateAttribute> _RemoteCandidates = new List<Sdp.Ice.CandidateAttribute>();
		TcpListener _Listener;
		TcpClient _Link;
		bool _SendVideo, _Checking, _Finished;

		public Connection()
		{
		}

		public Connection(VideoStream videoStream)
		{
			_VideoStream = videoStream;
			videoStream.Connection = this;
		}

		public string Id { get; private set; } = Guid.NewGuid().ToString("N");

		/// <summary>
		/// The application's id of the peer.
		/// </summary>
		public string ExternalId { get; set; }

		public Certificate LocalDtlsCertificate { get; set; }

		public event Action<Connection> OnStateChange;

		public event Action<Connection> OnSignallingStateChange;

		public event Action<Connection> OnGatheringStateChange;

		public event Action<Connection> OnIceConnectionStateChange;

		public event Action<Connection, Candidate> OnLocalCandidate;

		public ConnectionState State
		{
			get { return _State; }
			set { _State = value; Raise(OnStateChange); }
		}

		public SignallingState SignallingState
		{
			get { return _SignallingState; }
			set { _SignallingState = value; Raise(OnSignallingStateChange); }
		}

		public IceGatheringState GatheringState
		{
			get { return _GatheringState; }
			set { _GatheringState = value; Raise(OnGatheringStateChange); }
		}

		public IceConnectionState IceConnectionState
		{
			get { return _IceConnectionState; }
			set { _IceConnectionState = value; Raise(OnIceConnectionStateChange); }
		}

		public SessionDescription LocalDescription { get; set; }

		public SessionDescription RemoteDescription { get; set; }

		/// <summary>
		/// The statistics the connection reports.
		/// </summary>
		public ConnectionStats Stats { get; set; } = new ConnectionStats();

		public Future<ConnectionStats> GetStats()
		{
			return Promise<ConnectionStats>.Resolved(Stats);
		}

		public Future<SessionDescription> CreateOffer()
		{
			return CreateDescription(SessionDescriptionType.Offer, null);
		}

		public Future<SessionDescription> CreateAnswer()
		{
			var offer = RemoteDescription;
			if (offer == null || !offer.IsOffer)
			{
				return Promise<SessionDescription>.Rejected(new InvalidOperationException("There is no remote offer to answer."));
			}
			return CreateDescription(SessionDescriptionType.Answer, offer);
		}

		Future<SessionDescription> CreateDescription(SessionDescriptionType type, SessionDescription offer)
		{
			Advance(ConnectionState.Initializing);
			var certificate = LocalDtlsCertificate ?? (LocalDtlsCertificate = Certificate.GenerateCertificate());
			var message = new Sdp.Message { Origin = "- " + BitConverter.ToUInt32(RandomNumberGenerator.GetBytes(4), 0) + " 2 IN IP4 127.0.0.1" };
			message.Attributes.Add("ice-ufrag:" + _IceUfrag);
			message.Attributes.Add("ice-pwd:" + _IcePwd);
			message.Attributes.Add("fingerprint:sha-256 " + certificate.Fingerprint);
			message.Attributes.Add(offer == null ? "setup:actpass" : "setup:active");
			var remoteVideo = offer == null ? null : VideoSection(offer);
			if (_VideoStream != null && (offer == null || remoteVideo != null))
			{
				var send = _VideoStream.LocalMedia != null && (remoteVideo == null || Receives(remoteVideo));
				var receive = _VideoStream.RemoteDecoder != null && (remoteVideo == null || Sends(remoteVideo));
				var video = new Sdp.MediaDescription { Media = Sdp.Media.Parse("video 9 UDP/TLS/RTP/SAVPF 96") };
				video.Attributes.Add("mid:0");
				video.Attributes.Add("rtpmap:96 H264/90000");
				video.Attributes.Add("fmtp:96 profile-level-id=" + H264.ProfileLevelId.Default + ";packetization-mode=1");
				video.Attributes.Add(send ? (receive ? "sendrecv" : "sendonly") : (receive ? "recvonly" : "inactive"));
				message.MediaDescriptions = new[] { video };
			}
			return Promise<SessionDescription>.Resolved(new SessionDescription { Type = type, SdpMessage = message });
		}

		/// <summary>
		/// Takes the local description and gathers: the offerer listens on a passive TCP candidate, the answerer has an active one.
		/// The candidate goes into the description and out to OnLocalCandidate.
		/// </summary>
		public Future<SessionDescription> SetLocalDescription(SessionDescription description)
		{
			var error = ProcessStreams(description, true);
			if (error != null)
			{
				return Promise<SessionDescription>.Rejected(new Exception(error.Description));
			}
			// Only one candidate is offered, a TCP host candidate on the loopback address with a
			// fixed priority. IceLink gathers its candidates from the device's network interfaces
			// and from any STUN or TURN servers it is given.
			var candidate = new Sdp.Ice.CandidateAttribute { Foundation = "1", ComponentId = 1, Protocol = "tcp", Priority = 1518280447, ConnectionAddress = IPAddress.Loopback.ToString(), Port = 9, CandidateType = "host", TcpType = "active" };
			lock (_Lock)
			{
				LocalDescription = description;
				if (description.IsOffer)
				{
					_Listener = _Listener ?? new TcpListener(IPAddress.Loopback, 0);
					_Listener.Start();
					candidate.Port = ((IPEndPoint)_Listener.LocalEndpoint).Port;
					candidate.TcpType = "passive";
					new ManagedThread(thread => Accept()).Start();
				}
			}
			if (description.SdpMessage.MediaDescriptions.Length > 0)
			{
				description.SdpMessage.MediaDescriptions[0].Attributes.Add(candidate.Value);
			}
			SignallingState = description.IsOffer ? SignallingState.HaveLocalOffer : SignallingState.Stable;
			Task.Run(() =>
			{
				GatheringState = IceGatheringState.Gathering;
				var handler = OnLocalCandidate;
				if (handler != null)
				{
					handler(this, new Candidate { SdpMediaIndex = 0, SdpCandidateAttribute = candidate });
				}
				GatheringState = IceGatheringState.Complete;
			});
			StartChecks();
			return Promise<SessionDescription>.Resolved(description);
		}

		/// <summary>
		/// Takes the peer's description and the candidates in it.
		/// </summary>
		public Future<SessionDescription> SetRemoteDescription(SessionDescription description)
		{
			var local = LocalDescription;
			if (local != null && local.IsOffer == description.IsOffer)
			{
				return Promise<SessionDescription>.Rejected(new InvalidOperationException("A remote " + description.Type + " does not answer the local " + local.Type + "."));
			}
			var error = ProcessStreams(description, false);
			if (error != null)
			{
				return Promise<SessionDescription>.Rejected(new Exception(error.Description));
			}
			var video = VideoSection(description);
			lock (_Lock)
			{
				RemoteDescription = description;
				_SendVideo = _VideoStream != null && _VideoStream.LocalMedia != null && video != null && Receives(video);
				if (video != null)
				{
					foreach (var attribute in video.Attributes)
					{
						if (attribute.StartsWith("candidate:"))
						{
							AddCandidate(Sdp.Ice.CandidateAttribute.FromAttributeValue(attribute));
						}
					}
				}
			}
			Advance(ConnectionState.Initializing);
			SignallingState = description.IsOffer ? SignallingState.HaveRemoteOffer : SignallingState.Stable;
			if (!description.IsOffer)
			{
				Advance(ConnectionState.Connecting);
			}
			StartChecks();
			return Promise<SessionDescription>.Resolved(description);
		}

		public Future<Candidate> AddRemoteCandidate(Candidate candidate)
		{
			lock (_Lock)
			{
				AddCandidate(candidate.SdpCandidateAttribute);
			}
			StartChecks();
			return Promise<Candidate>.Resolved(candidate);
		}

		void AddCandidate(Sdp.Ice.CandidateAttribute candidate)
		{
			if (!_RemoteCandidates.Exists(c => c.Value == candidate.Value))
			{
				_RemoteCandidates.Add(candidate);
			}
		}

		/// <summary>
		/// Says goodbye to the peer and closes the link.
		/// </summary>
		public void Close()
		{
			lock (_Lock)
			{
				if (_Finished)
				{
					return;
				}
			}
			Advance(ConnectionState.Closing);
			Send(Goodbye, new byte[0]);
			Finish(ConnectionState.Closed);
		}

		internal void SendVideo(VideoBuffer buffer)
		{
			if (!_SendVideo)
			{
				return;
			}
			var payload = new byte[8 + buffer.DataBuffer.Length];
			BinaryPrimitives.WriteInt32BigEndian(payload.AsSpan(0), buffer.Width);
			BinaryPrimitives.WriteInt32BigEndian(payload.AsSpan(4), buffer.Height);
			Buffer.BlockCopy(buffer.DataBuffer.Data, buffer.DataBuffer.Index, payload, 8, buffer.DataBuffer.Length);
			Send(Video, payload);
		}

		internal void SendKeyFrameRequest()
		{
			Send(KeyFrameRequest, new byte[0]);
		}

		Error ProcessStreams(SessionDescription description, bool isLocalDescription)
		{
			var video = VideoSection(description);
			return _VideoStream == null || video == null ? null : _VideoStream.ProcessSdpMediaDescription(video, description.IsOffer, isLocalDescription);
		}

		static Sdp.MediaDescription VideoSection(SessionDescription description)
		{
			return Array.Find(description.SdpMessage.MediaDescriptions, m => m.Media.MediaType == "video" && !m.Media.Transport.StartsWith("0 "));
		}

		static bool Sends(Sdp.MediaDescription media)
		{
			return media.GetAttributeValue("sendrecv") != null || media.GetAttributeValue("sendonly") != null;
		}

		static bool Receives(Sdp.MediaDescription media)
		{
			return media.GetAttributeValue("sendrecv") != null || media.GetAttributeValue("recvonly") != null;
		}

		/// <summary>
		/// The answerer, once it has its answer and the offerer's candidates, connects to them in turn and checks.
		/// </summary>
		void StartChecks()
		{
			Sdp.Ice.CandidateAttribute[] candidates;
			lock (_Lock)
			{
				if (_Checking || _Finished || LocalDescription == null || LocalDescription.IsOffer || RemoteDescription == null || _RemoteCandidates.Count == 0)
				{
					return;
				}
				_Checking = true;
				candidates = _RemoteCandidates.ToArray();
			}
			var remote = RemoteDescription.SdpMessage;
			var username = remote.GetAttributeValue("ice-ufrag") + ":" + _IceUfrag;
			var check = Encoding.UTF8.GetBytes(username + " " + Integrity(remote.GetAttributeValue("ice-pwd"), username));
			new ManagedThread(thread =>
			{
				Advance(ConnectionState.Connecting);
				IceConnectionState = IceConnectionState.Checking;
				foreach (var candidate in candidates)
				{
					if (candidate.Protocol != "tcp" || candidate.TcpType != "passive")
					{
						continue;
					}
					var client = new TcpClient();
					try
					{
						client.Connect(candidate.ConnectionAddress, candidate.Port);
						Write(client.GetStream(), Check, check);
						byte[] answer;
						if (Read(client.GetStream(), out answer) == CheckAnswer && Adopt(client))
						{
							Run(client);
							return;
						}
					}
					catch (Exception exception)
					{
						Log.Debug("ICE check to " + candidate.Value + " failed: " + exception.Message);
					}
					client.Dispose();
				}
				Finish(ConnectionState.Failed);
			}).Start();
		}

		/// <summary>
		/// The offerer takes the first link whose check holds its ICE username and password.
		/// </summary>
		void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = _Listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					byte[] check;
					if (Read(client.GetStream(), out check) == Check && IsValidCheck(Encoding.UTF8.GetString(check)))
					{
						Write(client.GetStream(), CheckAnswer, new byte[0]);
						if (Adopt(client))
						{
							_Listener.Stop();
							Run(client);
							return;
						}
					}
				}
				catch (Exception exception)
				{
					Log.Debug("ICE check failed: " + exception.Message);
				}
				client.Dispose();
			}
		}

		bool IsValidCheck(string check)
		{
			var parts = check.Split(' ');
			return parts.Length == 2 && parts[0].StartsWith(_IceUfrag + ":") && parts[1] == Integrity(_IcePwd, parts[0]);
		}

		/// <summary>
		/// A check's proof is the hex HMAC-SHA1 of the ICE username alone ("offer ufrag:answer
		/// ufrag"), keyed by the offer's ICE password. ICE as IceLink runs it sends STUN binding
		/// requests instead, whose MESSAGE-INTEGRITY is an HMAC-SHA1 over the whole request.
		/// </summary>
		static string Integrity(string password, string username)
		{
			return Convert.ToHexString(HMACSHA1.HashData(Encoding.UTF8.GetBytes(password ?? ""), Encoding.UTF8.GetBytes(username)));
		}

		bool Adopt(TcpClient client)
		{
			lock (_Lock)
			{
				if (_Finished)
				{
					return false;
				}
				_Link = client;
				Stats = LinkStats(client);
			}
			IceConnectionState = IceConnectionState.Connected;
			Advance(ConnectionState.Connected);
			return true;
		}

		/// <summary>
		/// What a connected link reports: the video stream's transport, its two TCP host candidates and their nominated pair
		/// (no sender or receiver, as no RTP goes over the link).
		/// </summary>
		static ConnectionStats LinkStats(TcpClient link)
		{
			var local = (IPEndPoint)link.Client.LocalEndPoint;
			var remote = (IPEndPoint)link.Client.RemoteEndPoint;
			var localCandidate = new CandidateStats { IPAddress = local.Address.ToString(), Port = local.Port, Protocol = ProtocolType.TCP, Type = CandidateType.Host };
			var remoteCandidate = new CandidateStats { IPAddress = remote.Address.ToString(), Port = remote.Port, Protocol = ProtocolType.TCP, Type = CandidateType.Host };
			var pair = new CandidatePairStats { LocalCandidateId = localCandidate.Id, RemoteCandidateId = remoteCandidate.Id, State = CandidatePairState.Succeeded, Nominated = true };
			var transport = new TransportStats { LocalCandidates = new[] { localCandidate }, RemoteCandidates = new[] { remoteCandidate }, CandidatePairs = new[] { pair }, ActiveCandidatePair = pair };
			return new ConnectionStats { MediaStreams = new[] { new MediaStreamStats { Type = StreamType.Video, Transport = transport } } };
		}

		/// <summary>
		/// Reads the link until the goodbye (closed) or its loss (failed).
		/// </summary>
		void Run(TcpClient link)
		{
			var end = ConnectionState.Failed;
			try
			{
				while (end == ConnectionState.Failed)
				{
					byte[] payload;
					var type = Read(link.GetStream(), out payload);
					if (type == Goodbye)
					{
						end = ConnectionState.Closed;
					}
					else if (type == KeyFrameRequest && _VideoStream != null && _VideoStream.LocalMedia != null)
					{
						_VideoStream.LocalMedia.ReceiveKeyFrameRequest("The peer asked for a key frame.");
					}
					else if (type == Video && _VideoStream != null)
					{
						var width = BinaryPrimitives.ReadInt32BigEndian(payload.AsSpan(0));
						var height = BinaryPrimitives.ReadInt32BigEndian(payload.AsSpan(4));
						_VideoStream.Receive(new VideoFrame(new VideoBuffer(width, height, DataBuffer.Wrap(payload, 8, payload.Length - 8), new H264.Format())));
					}
				}
			}
			catch (Exception exception)
			{
				Log.Debug("Link to the peer ended: " + exception.Message);
			}
			Finish(end);
		}

		/// <summary>
		/// Moves the state on, never back (threads of the link and of signalling both move it).
		/// </summary>
		void Advance(ConnectionState state)
		{
			lock (_RaiseLock)
			{
				lock (_Lock)
				{
					if (_State >= state || _Finished)
					{
						return;
					}
					_State = state;
				}
				Raise(OnStateChange);
			}
		}

		void Finish(ConnectionState state)
		{
			lock (_Lock)
			{
				if (_Finished)
				{
					return;
				}
				_Finished = true;
			}
			if (_Listener != null)
			{
				_Listener.Stop();
			}
			if (_Link != null)
			{
				_Link.Dispose();
			}
			if (_VideoStream != null)
			{
				_VideoStream.Close();
			}
			IceConnectionState = state == ConnectionState.Failed ? IceConnectionState.Failed : IceConnectionState.Closed;
			lock (_RaiseLock)
			{
				State = state;
			}
		}

		void Send(byte type, byte[] payload)
		{
			var link = _Link;
			if (link == null)
			{
				return;
			}
			try
			{
				lock (_SendLock)
				{
					Write(link.GetStream(), type, payload);
				}
			}
			catch (Exception exception)
			{
				Log.Debug("Not sent to the peer: " + exception.Message);
			}
		}

		/// <summary>
		/// Each message on the link is a type byte, then the payload length as a big-endian 32-bit
		/// int, then the payload. Each video frame goes as a single message of this kind, where
		/// IceLink would packetize it into RTP.
		/// </summary>
		static void Write(NetworkStream stream, byte type, byte[] payload)
		{
			var header = new byte[5];
			header[0] = type;
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(1), payload.Length);
			stream.Write(header, 0, header.Length);
			stream.Write(payload, 0, payload.Length);
		}

		static byte Read(NetworkStream stream, out byte[] payload)
		{
			var header = new byte[5];
			stream.ReadExactly(header, 0, header.Length);
			payload = new byte[BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(1))];
			stream.ReadExactly(payload, 0, payload.Length);
			return header[0];
		}

		static string NewToken(int length)
		{
			return Convert.ToBase64String(RandomNumberGenerator.GetBytes(length)).Substring(0, length);
		}

		void Raise(Action<Connection> handler)
		{
			if (handler != null)
			{
				handler(this);
			}
		}
	}

	/// <summary>
	/// The connections of a session; a connection leaves it when it closes or fails.
	/// </summary>
	public class ConnectionCollection
	{
		readonly List<Connection> _Connections = new List<Connection>();

		public void Add(Connection connection)
		{
			lock (_Connections)
			{
				_Connections.Add(connection);
			}
			connection.OnStateChange += c =>
			{
				if (c.State == ConnectionState.Closed || c.State == ConnectionState.Failed)
				{
					lock (_Connections)
					{
						_Connections.Remove(c);
					}
				}
			};
		}
	}
}
