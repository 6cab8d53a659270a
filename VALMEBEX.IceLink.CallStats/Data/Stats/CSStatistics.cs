using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.Stats
{
	/// <summary>
	/// The CSStatistics datatype, to be used with the conference request.
	/// </summary>
	internal class CSStatistics
	{
		/// <summary>
		/// REQUIRED A unique string identifier
		/// </summary>
		public string CsId
		{
			// Serialized as "id", and left out when null.
			get;
			set;
		}

		/// <summary>
		/// REQUIRED An UTC timestamp
		/// </summary>
		public DateTime CsTimestamp
		{
			// Serialized as milliseconds through Utility.DateTimeToCallStatsMillis rather than as
			// a date string.
			get;
			set;
		}

		/// <summary>
		/// REQUIRED A string indicating the type of the output. Depending on the value being reported, 
		/// the rest of the fields in the CSStatistics structure will be added.
		/// </summary>
		internal string CsType
		{
			get;
			set;
		}

		/// <summary>
		/// REQUIRED The priority of the ICE candidate (local).
		/// </summary>
		internal long? Priority
		{
			// For every nullable property, null means "not reported" and the key is dropped from
			// the JSON.
			get;
			set;
		}

		/// <summary>
		/// REQUIRED In case of multiple transports, the relative ID of the transport used by the session.
		/// Valid only on candidate-pair reports and will match the ID of the Transport report.
		/// </summary>
		internal string TransportId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL Whether the remote candidate corresponding to this ICE candidate report (or the candidate-pair).
		/// </summary>
		internal bool? IsRemote
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL IP address of the session transport endpoint.
		/// </summary>
		public string IP
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL LPort number of the session transport endpoint.
		/// </summary>
		internal int? Port
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL Candidate pair protocol (usually UDP or TCP), either for local candidate 
		/// or remote (depending on IsRemote value).
		/// </summary>
		internal ProtocolType ProtocolType
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The type of ICE candidate used by the endpoint for this candidate-pair report.
		/// </summary>
		internal CandidateType CandidateType
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The ID of the local candidate (CSStatistics ID), valid only on candidate-pair report.
		/// </summary>
		public string LocalCandidateId
		{
			get;
			internal set;
		}

		/// <summary>
		/// OPTIONAL The ID of the remote candidate (CSStatistics ID), valid only on candidate-pair report.
		/// </summary>
		public string RemoteCandidateId
		{
			get;
			internal set;
		}

		/// <summary>
		/// OPTIONAL The state of the candidate pair.
		/// </summary>
		public CandidatePairState State
		{
			get;
			internal set;
		}

		/// <summary>
		/// OPTIONAL A flag used to indicate whether the candidate pair is nominated by the other offerer.
		/// </summary>
		public bool? Nominated
		{
			get;
			internal set;
		}

		/// <summary>
		/// OPTIONAL The number of bytes sent by the session transport, valid only on candidate-pair report.
		/// </summary>
		public long? BytesSent
		{
			get;
			internal set;
		}

		/// <summary>
		/// OPTIONAL The number of bytes received by the session transport, valid only on candidate-pair report.
		/// </summary>
		public long? BytesReceived
		{
			get;
			internal set;
		}

		/// <summary>
		/// OPTIONAL The sum of all round trip time measured until now.
		/// </summary>
		public double? TotalRoundTripTime
		{
			get;
			internal set;
		}

		/// <summary>
		/// OPTIONAL The latest round trip time measurement.
		/// </summary>
		public double? CurrentRoundTripTime
		{
			get;
			internal set;
		}

		/// <summary>
		/// OPTIONAL The number of STUN Request messages received, valid only on candidate-pair report.
		/// </summary>
		public long? RequestsReceived
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The number of STUN Request messages sent, valid only on candidate-pair report.
		/// </summary>
		public long? RequestsSent
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The number of STUN Responsess received, valid only on candidate-pair report.
		/// </summary>
		public long? ResponsesReceived
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The number of STUN Responses sent, valid only on candidate-pair report.
		/// </summary>
		public long? ResponsesSent
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The number of STUN Consement Requests sent, valid only on candidate-pair report.
		/// </summary>
		public long? ConsentRequestsSent
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The kind of the track, audio or video.
		/// </summary>
		public string Kind
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The total number of video frames received ahead of decoding.
		/// </summary>
		public long? FramesReceived
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The total number of decoded video frames.
		/// </summary>
		public long? FramesDecoded
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The total number of video frames dropped.
		/// </summary>
		public long? FramesDropped
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The current volume level of the audio source.
		/// </summary>
		public long? AudioLevel
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL Width of the last successfully decoded video frame (in pixels).
		/// </summary>
		public int? FrameWidth
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL Height of the last successfully decoded video frame (in pixels).
		/// </summary>
		public int? FrameHeight
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The number of frames sent by this source.
		/// </summary>
		public long? FramesSent
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The ssrc value at the sender.
		/// </summary>
		internal long? Ssrc
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The RTP media type, which is “audio” or “video”.
		/// </summary>
		internal string MediaType
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The ID of the MediaStreamTrack object used by this ssrc at the sender.
		/// </summary>
		internal string TrackId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The ID of the codec object used by this ssrc.
		/// </summary>
		internal string CodecId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The number of RTP packets lost for this ssrc.
		/// </summary>
		internal long? PacketsLost
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The Jitter for this ssrc.
		/// </summary>
		internal int? Jitter
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The number of RTP packets received for this ssrc.
		/// </summary>
		internal long? PacketsReceived
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The fraction of RTP packets lost for this ssrc.
		/// </summary>
		internal int? FractionLost
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The Full Intra frame count value.
		/// </summary>
		internal long? FirCount
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The Picture Loss Indication count value.
		/// </summary>
		internal long? PliCount
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The Negative acknowledgements count value.
		/// </summary>
		internal long? NackCount
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The Quantization Parameter sum value.
		/// </summary>
		internal long? QpSum
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The Slice Loss Indication count value.
		/// </summary>
		internal long? SliCount
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The number of RTP packets sent for this ssrc.
		/// </summary>
		internal long? PacketsSent
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The id of the candidate-pair corresponding to the one in use in the transport.
		/// </summary>
		public string SelectedCandidatePairId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The identifier of the locally created certifiacte for the local candidate.
		/// </summary>
		public string LocalCertificateId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The identifier of the remotely received certifiacte for the remote candidate.
		/// </summary>
		public string RemoteCertificateId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The type of codec for encoding or decoding.
		/// </summary>
		internal CodecType CodecType
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The payload type used in the RTP encoding or decoding.
		/// </summary>
		internal int? PayloadType
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The mimetype of the codec used.
		/// </summary>
		internal string MimeType
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL The clock rate of the codec used.
		/// </summary>
		internal int? ClockRate
		{
			get;
			set;
		}

		/// <summary>
		/// Serialize to a JSON string.
		/// </summary>
		/// <returns>The JSON object.</returns>
		internal string ToJson()
		{
			return ToJson (this);
		}

		/// <summary>
		/// Serialize to a JSON string.
		/// </summary>
		/// <param name="iceCandidateStats">The ice candidate statistics.</param>
		/// <returns>The JSON object.</returns>
		internal static string ToJson(CSStatistics iceCandidateStats)
		{
			// SerializeProperties fills the dictionary, and JsonSerializer builds the object from
			// whatever keys it holds. A key that was never added does not appear in the output, so
			// unset fields are simply omitted.
			return JsonSerializer.SerializeObject<CSStatistics>(iceCandidateStats, delegate(CSStatistics obj, Dictionary<string, string> jsonObject)
			{
				obj.SerializeProperties (jsonObject);
			});
		}

		/// <summary>
		/// Serialize to a JSON string.
		/// </summary>
		/// <param name="iceCandidateStats">The ice candidate statistics array.</param>
		/// <returns>The JSON object array.</returns>
		internal static string ToJsonArray(CSStatistics[] iceCandidateStats)
		{
			// Each element becomes its own JSON object through the instance ToJson, so every entry
			// follows the same omission rules as a single report.
			return JsonSerializer.SerializeObjectArray<CSStatistics> (iceCandidateStats, delegate(CSStatistics obj)
			{
				return obj.ToJson ();
			});
		}

		/// <summary>
		/// Serialize the Statistics properties.
		/// </summary>
		/// <param name="jsonObject">The JSON object to serialize into.</param>
		internal void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// Reference fields are written only when not null, and nullable fields only when
			// HasValue. A report therefore carries just the fields set for its type, such as
			// candidate, candidate-pair or codec.
			if (CsId != null)
			{
				jsonObject ["id"] = JsonSerializer.SerializeString(CsId);
			}

			// The timestamp is always written because DateTime cannot be null. An instance whose
			// CsTimestamp was never set is sent with DateTime.MinValue. The result is stored as
			// is, without passing through a JsonSerializer helper like the other fields.
			jsonObject ["timestamp"] = Utility.DateTimeToCallStatsMillis(CsTimestamp);

			if (CsType != null)
			{
				jsonObject ["type"] = JsonSerializer.SerializeString(CsType);
			}

			// Only HasValue is tested, so a zero counter or a false flag is still written. For
			// example, BytesSent = 0 gives "bytesSent" in the output.
			if (Priority.HasValue)
			{
				jsonObject ["priority"] = JsonSerializer.SerializeLong(Priority);
			}

			if (TransportId != null)
			{
				jsonObject ["transportId"] = JsonSerializer.SerializeString(TransportId);
			}

			if (IsRemote.HasValue)
			{
				jsonObject ["isRemote"] = JsonSerializer.SerializeBoolean(IsRemote);
			}

			if (IP != null)
			{
				jsonObject ["ip"] = JsonSerializer.SerializeString(IP);
			}

			if (Port.HasValue)
			{
				jsonObject ["port"] = JsonSerializer.SerializeInteger(Port);
			}

			// Enum fields use Invalid as their "not set" marker instead of null. Invalid is never
			// emitted, so the ToString helpers below never receive it from here.
			if (ProtocolType != ProtocolType.Invalid)
			{
				// ProtocolType.Unknown and any member without a case both come out as "unknown".
				jsonObject ["protocol"] = JsonSerializer.SerializeString(ProtocolTypeToString(ProtocolType));
			}

			if (CandidateType != CandidateType.Invalid)
			{
				jsonObject ["candidateType"] = JsonSerializer.SerializeString(CandidateTypeToString(CandidateType));
			}

			if (LocalCandidateId != null)
			{
				jsonObject ["localCandidateId"] = JsonSerializer.SerializeString(LocalCandidateId);
			}

			if (RemoteCandidateId != null)
			{
				jsonObject ["remoteCandidateId"] = JsonSerializer.SerializeString(RemoteCandidateId);
			}

			// CandidatePairStateToString has no case for Unknown. Any value other than the listed
			// states is sent as "unknown".
			if (State != CandidatePairState.Invalid)
			{
				jsonObject ["state"] = JsonSerializer.SerializeString(CandidatePairStateToString(State));
			}

			if (Nominated.HasValue)
			{
				jsonObject ["nominated"] = JsonSerializer.SerializeBoolean(Nominated);
			}

			if (BytesSent.HasValue)
			{
				jsonObject ["bytesSent"] = JsonSerializer.SerializeLong(BytesSent);
			}

			if (BytesReceived.HasValue)
			{
				jsonObject ["bytesReceived"] = JsonSerializer.SerializeLong(BytesReceived);
			}

			if (TotalRoundTripTime.HasValue)
			{
				jsonObject ["totalRoundTripTime"] = JsonSerializer.SerializeDouble(TotalRoundTripTime);
			}

			if (CurrentRoundTripTime.HasValue)
			{
				jsonObject ["currentRoundTripTime"] = JsonSerializer.SerializeDouble(CurrentRoundTripTime);
			}

			if (RequestsReceived.HasValue)
			{
				jsonObject ["requestsReceived"] = JsonSerializer.SerializeLong(RequestsReceived);
			}

			if (RequestsSent.HasValue)
			{
				jsonObject ["requestsSent"] = JsonSerializer.SerializeLong(RequestsSent);
			}

			if (ResponsesReceived.HasValue)
			{
				jsonObject ["responsesReceived"] = JsonSerializer.SerializeLong(ResponsesReceived);
			}

			if (ResponsesSent.HasValue)
			{
				jsonObject ["responsesSent"] = JsonSerializer.SerializeLong(ResponsesSent);
			}

			if (ConsentRequestsSent.HasValue)
			{
				jsonObject ["consentRequestsSent"] = JsonSerializer.SerializeLong(ConsentRequestsSent);
			}

			if (Kind != null)
			{
				jsonObject ["kind"] = JsonSerializer.SerializeString(Kind);
			}
			
			if (FramesReceived.HasValue)
			{
				jsonObject ["framesReceived"] = JsonSerializer.SerializeLong(FramesReceived);
			}

			if (FramesDecoded.HasValue)
			{
				jsonObject ["framesDecoded"] = JsonSerializer.SerializeLong(FramesDecoded);
			}

			if (FramesDropped.HasValue)
			{
				jsonObject ["framesDropped"] = JsonSerializer.SerializeLong(FramesDropped);
			}

			if (AudioLevel.HasValue)
			{
				jsonObject ["audioLevel"] = JsonSerializer.SerializeLong(AudioLevel);
			}

			if (FrameWidth.HasValue)
			{
				jsonObject ["frameWidth"] = JsonSerializer.SerializeInteger(FrameWidth);
			}

			if (FrameHeight.HasValue)
			{
				jsonObject ["frameHeight"] = JsonSerializer.SerializeInteger(FrameHeight);
			}

			if (FramesSent.HasValue)
			{
				jsonObject ["framesSent"] = JsonSerializer.SerializeLong(FramesSent);
			}

			if (Ssrc.HasValue)
			{
				jsonObject ["ssrc"] = JsonSerializer.SerializeLong(Ssrc);
			}

			if (MediaType != null)
			{
				jsonObject ["mediaType"] = JsonSerializer.SerializeString(MediaType);
			}

			if (TrackId != null)
			{
				jsonObject ["trackId"] = JsonSerializer.SerializeString(TrackId);
			}

			if (CodecId != null)
			{
				jsonObject ["codecId"] = JsonSerializer.SerializeString(CodecId);
			}

			if (PacketsLost.HasValue)
			{
				jsonObject ["packetsLost"] = JsonSerializer.SerializeLong(PacketsLost);
			}

			if (Jitter.HasValue)
			{
				jsonObject ["jitter"] = JsonSerializer.SerializeInteger(Jitter);
			}

			if (PacketsReceived.HasValue)
			{
				jsonObject ["packetsReceived"] = JsonSerializer.SerializeLong(PacketsReceived);
			}

			if (FractionLost.HasValue)
			{
				jsonObject ["fractionLost"] = JsonSerializer.SerializeInteger(FractionLost);
			}

			if (FirCount.HasValue)
			{
				jsonObject ["firCount"] = JsonSerializer.SerializeLong(FirCount);
			}

			if (PliCount.HasValue)
			{
				jsonObject ["pliCount"] = JsonSerializer.SerializeLong(PliCount);
			}

			if (NackCount.HasValue)
			{
				jsonObject ["nackCount"] = JsonSerializer.SerializeLong(NackCount);
			}

			if (QpSum.HasValue)
			{
				jsonObject ["qpSum"] = JsonSerializer.SerializeLong(QpSum);
			}

			if (SliCount.HasValue)
			{
				jsonObject ["sliCount"] = JsonSerializer.SerializeLong(SliCount);
			}

			if (PacketsSent.HasValue)
			{
				jsonObject ["packetsSent"] = JsonSerializer.SerializeLong(PacketsSent);
			}

			if (SelectedCandidatePairId != null)
			{
				jsonObject ["selectedCandidatePairId"] = JsonSerializer.SerializeString(SelectedCandidatePairId);
			}

			if (LocalCertificateId != null)
			{
				jsonObject ["localCertificateId"] = JsonSerializer.SerializeString(LocalCertificateId);
			}

			if (RemoteCertificateId != null)
			{
				jsonObject ["remoteCertificateId"] = JsonSerializer.SerializeString(RemoteCertificateId);
			}

			// Only Encode and Decode have a name in CodecTypeToString. A new CodecType member
			// needs a case there, otherwise null is passed to SerializeString here.
			if (CodecType != CodecType.Invalid)
			{
				jsonObject ["codecType"] = JsonSerializer.SerializeString(CodecTypeToString(CodecType));
			}

			if (PayloadType.HasValue)
			{
				jsonObject ["payloadType"] = JsonSerializer.SerializeInteger(PayloadType);
			}

			if (MimeType != null)
			{
				jsonObject ["mimeType"] = JsonSerializer.SerializeString(MimeType);
			}

			if (ClockRate.HasValue)
			{
				jsonObject ["clockRate"] = JsonSerializer.SerializeInteger(ClockRate);
			}
		}

		/// <summary>
		/// These are the lowercase wire names. Unknown and unlisted members share "unknown", so the
		/// mapping cannot be reversed for those two.
		/// </summary>
		private string ProtocolTypeToString(ProtocolType type)
		{
			switch (type)
			{
			case ProtocolType.UDP:
				return "udp";
			case ProtocolType.TCP:
				return "tcp";
			case ProtocolType.TLS:
				return "tls";
			case ProtocolType.Unknown:
				return "unknown";
			default:
				return "unknown";
			}
		}

		/// <summary>
		/// The output is camelCase ("serverReflexive", "peerReflexive"). The strings go out
		/// verbatim, so any change in spelling or case changes what the receiver gets.
		/// </summary>
		private string CandidateTypeToString(CandidateType type)
		{
			switch (type)
			{
			case CandidateType.Host:
				return "host";
			case CandidateType.ServerReflexive:
				return "serverReflexive";
			case CandidateType.Relayed:
				return "relayed";
			case CandidateType.PeerReflexive:
				return "peerReflexive";
			case CandidateType.Unknown:
				return "unknown";
			default:
				return "unknown";
			}
		}

		/// <summary>
		/// "inprogress" is all lowercase while "connectivityLost" is camelCase. Both are emitted
		/// exactly as written, so keep each spelling as it is.
		/// </summary>
		private string CandidatePairStateToString(CandidatePairState type)
		{
			switch (type)
			{
			case CandidatePairState.New:
				return "new";
			case CandidatePairState.Waiting:
				return "waiting";
			case CandidatePairState.InProgress:
				return "inprogress";
			case CandidatePairState.Succeeded:
				return "succeeded";
			case CandidatePairState.Failed:
				return "failed";
			case CandidatePairState.Closed:
				return "closed";
			case CandidatePairState.ConnectivityLost:
				return "connectivityLost";
			default:
				return "unknown";
			}
		}

		/// <summary>
		/// Unlike the other helpers, the default case returns null instead of "unknown".
		/// </summary>
		private string CodecTypeToString(CodecType type)
		{
			switch (type)
			{
			case CodecType.Encode:
				return "encode";
			case CodecType.Decode:
				return "decode";
			default:
				return null;
			}
		}
	}
}
