/*
 * Sends one participant's call events and statistics to a remote call-stats service over HTTPS,
 * building each JSON payload from an IceLink Connection's stats snapshot or its local and remote
 * SDP. The public-facing internal methods build a request object, and a thin private wrapper hands
 * its JSON to PostData, which gets a bearer token, picks the host and path for the event type,
 * posts synchronously and wraps the outcome in a Result. GetAccessToken caches a token in
 * _accessToken and, when it has expired, signs a fresh JWT with the ECDSA key and trades it for a
 * new one. JoinConference must succeed first, because it stores the _ucId that every other
 * endpoint path embeds; before that, _ucId is null and formats as an empty path segment. Stats
 * reads block on WaitForResult, and every network call runs on the caller's thread.
 */
using System;
using System.Collections.Generic;

using VALMEBEX.IceLink;

namespace VALMEBEX.IceLink.CallStats
{
    /// <summary>
    /// Holds the identity of one local user and device in one conference talking to one remote
    /// peer, so each instance reports for a single connection pairing; the ids are fixed at
    /// construction and only _ucId and _accessToken change later.
    /// </summary>
    class ApiManager
    {
        /// <summary>
        /// Static, so all instances share one logger; PostData and GetAccessToken write request
        /// bodies, responses and errors through it.
        /// </summary>
        private static ILog _log = Log.GetLogger (typeof (Client));

        /// <summary>
        /// Conference id placed in every endpoint path built by GetEndpoint, including the join
        /// path.
        /// </summary>
        private string _confId;  
        /// <summary>
        /// Reported as RemoteId in the fabric, SSRC-map, terminated and conference-stats requests;
        /// the user events (join, alive, left) do not carry it.
        /// </summary>
        private string _remoteId;
        /// <summary>
        /// Used in three places: every endpoint path, the client_id of the token request as
        /// userId@applicationId, and the JWT claim.
        /// </summary>
        private string _applicationId;
        /// <summary>
        /// Only copied into the JWT claim, where it identifies which public key verifies the
        /// signature.
        /// </summary>
        private string _ecdsaPublicKeyId;
        /// <summary>
        /// Sent as LocalId in every request, as the user part of client_id, in the JWT claim and as
        /// UserId in each SSRC entry.
        /// </summary>
        private string _userId;
        private string _deviceId;

        /// <summary>
        /// Signs every JWT made by GenerateJwtToken; it is never sent over the wire itself.
        /// </summary>
        private EcdsaKey _privateKey;
        /// <summary>
        /// Token lifetime in minutes; GenerateJwtToken multiplies it by 60 to get seconds for both
        /// the expiry and the not-before offset.
        /// </summary>
        private int _tokenValidity;

        /// <summary>
        /// Set only when JoinConference gets a Success result; until then it is null, and all
        /// non-join paths contain an empty segment where it goes.
        /// </summary>
        private string _ucId;
        /// <summary>
        /// Cached bearer token, null at start; GetAccessToken replaces it only after a 200 reply
        /// from the auth host, so a failed refresh leaves the previous value in place.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// One transfer object serves both the token request and every event post.
        /// </summary>
        private HttpTransfer _httpClient = HttpTransferFactory.GetHttpTransfer();

        /// <summary>
        /// Only stores its arguments; no network call happens until an event method runs.
        /// jwtTokenValidity is in minutes.
        /// </summary>
        internal ApiManager (string userId, string deviceId, string confId, string remoteId, EcdsaKey privateKey, string applicationId, string ecdsaPublicKeyId, int jwtTokenValidity)
        {
            _userId = userId;
            _deviceId = deviceId;
            _confId = confId;
            _remoteId = remoteId;
            _privateKey = privateKey;
            _applicationId = applicationId;
            _ecdsaPublicKeyId = ecdsaPublicKeyId;
            _tokenValidity = jwtTokenValidity;
        }

        /// <summary>
        /// Returns null when data is null; otherwise a Result whose Type is Success for status 200,
        /// Failed for any other status (with the body kept in Response), or Error when the transfer
        /// reports an exception or any step throws. No retry is made.
        /// </summary>
        private Result PostData (EventType eventType, string data)
        {
            Result result = null;

            if (data != null)
            {
                try
                {  
                    // OR-ing keeps protocols already enabled and adds TLS 1.2 and 1.1;
                    // ServicePointManager is process-wide, so this changes every later HTTPS
                    // connection in the process, and it is re-applied on each post.
                    System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls11;
                                    					
					// Fetched before the request is built, so an expired token triggers a blocking
					// auth post first; if that refresh fails, the old or null token is still used
					// here.
					string accessToken = GetAccessToken();
					// Null for event types GetEndpoint does not list, which leaves baseUrl as the
					// bare host.
					string url = GetEndpoint(eventType);
                    // Only conference stats go to the stats host; every other event type goes to
                    // the events host, with the path appended to whichever host is chosen.
                    string baseUrl = eventType == EventType.Stats_Conference? "https://stats.callstats.io" + url:  "https://events.callstats.io" + url; 
					// create request object
					HttpRequestArgs httpData = new HttpRequestArgs ();
					httpData.TextContent = data; // body data
					httpData.Method = HttpMethod.Post;
					httpData.Url = baseUrl;
					// Milliseconds, so each post waits at most 15 seconds.
					httpData.Timeout = 15000; // timeout
					// Example: a token value "abc" produces the header value "Bearer abc"; a null
					// token yields "Bearer " with nothing after it.
					httpData.Headers["Authorization"] = String.Format("Bearer {0}" , accessToken);

					// send request
					HttpResponseArgs response = _httpClient.SendText (httpData);
                    // Logged after sending, so the body is recorded whether or not the post
                    // succeeded.
                    _log.Verbose (String.Format("Url: {0} | Request: {1}", baseUrl, data));
					// parse response
					if(response.Exception != null)
					{
                        // A transport-level failure is reported with Type Error and the exception,
                        // with no Response text.
                        _log.Error (String.Format("Url: {0} | Error: {1}", baseUrl, response.Exception.Message));
                        result = new Result();
                        result.Type = ResultType.Error;
                        result.Exception = response.Exception;
					}
					else
					{
						string textContent = response.TextContent;
						// Any non-200 reply is logged at error level but still reaches the Result
						// below rather than being treated as an exception.
						if(response.StatusCode != 200)
						{
                            _log.Error(String.Format("Url: {0} | Response: {1}", baseUrl, textContent));
						}
						else
						{
                            _log.Debug(String.Format("Url: {0} | Response: {1}", baseUrl, textContent));
						}
					
						result = new Result ();
						// Only exactly 200 counts as Success; for example a 201 or 204 reply is
						// reported as Failed even though the body is still returned in Response.
						result.Type = response.StatusCode == 200 ? ResultType.Success : ResultType.Failed;
						result.Response = textContent;
					}

				}
				catch (Exception ex)
				{
					// error
                    _log.Error ("PostData error : " , ex);
					// Catches anything thrown by the token refresh, endpoint lookup or send, so
					// callers receive an Error result instead of an exception.
					result = new Result();
					result.Type = ResultType.Error;
					result.Exception = ex;
				}
            }
            return result;		
        }

        /// <summary>
        /// Blocks until the connection's stats are ready, collects every local candidate, remote
        /// candidate and candidate pair from each media stream's transport, and sends them as one
        /// fabric setup event; the Result of that post is discarded.
        /// </summary>
        internal void FabricSetUpEvent(Connection connection)
        {
            List<VALMEBEX.IceLink.CallStats.Data.Fabric.Candidate> localCandidates = new List<VALMEBEX.IceLink.CallStats.Data.Fabric.Candidate>();
            List<VALMEBEX.IceLink.CallStats.Data.Fabric.Candidate> remoteCandidates = new List<VALMEBEX.IceLink.CallStats.Data.Fabric.Candidate>();
            List<VALMEBEX.IceLink.CallStats.Data.Fabric.CandidatePair> candidatePairList = new List<VALMEBEX.IceLink.CallStats.Data.Fabric.CandidatePair>();

            ConnectionStats conStat = connection.GetStats().WaitForResult();

            foreach (MediaStreamStats mediaStreamStat in conStat.MediaStreams)
            {
                // Streams with no transport contribute nothing, so a connection without transports
                // still sends a setup event with empty candidate arrays.
                if (mediaStreamStat != null && mediaStreamStat.Transport != null)
                {
                    TransportStats trans = mediaStreamStat.Transport;

                    foreach (CandidateStats stat in trans.LocalCandidates)
                    {
                        // The Type string tags which side the candidate came from, since local and
                        // remote entries share one data class.
                        localCandidates.Add (new VALMEBEX.IceLink.CallStats.Data.Fabric.Candidate ()
                            {
                                Id = stat.Id,
                                Type = "local-candidate",
                                IP = stat.IPAddress,
                                Port  = stat.Port,
                                CandidateType = stat.Type,
                                ProtocolType = stat.Protocol
                            }
                        );
                    }

                    foreach (CandidateStats stat in trans.RemoteCandidates)
                    {
                        remoteCandidates.Add (new VALMEBEX.IceLink.CallStats.Data.Fabric.Candidate ()
                            {
                                Id = stat.Id,
                                Type = "remote-candidate",
                                IP = stat.IPAddress,
                                Port  = stat.Port,
                                CandidateType = stat.Type,
                                ProtocolType = stat.Protocol
                            }
                        );
                    }

                    // Pairs reference candidates by id, so LocalCandidateId and RemoteCandidateId
                    // match the Id values copied in the two loops above.
                    foreach (CandidatePairStats pair in trans.CandidatePairs)
                    {
                        candidatePairList.Add(new VALMEBEX.IceLink.CallStats.Data.Fabric.CandidatePair ()
                            {
                                Id = pair.Id,
                                LocalCandidateId = pair.LocalCandidateId,
                                RemoteCandidateId = pair.RemoteCandidateId,
                                State = pair.State,
                                Priority = pair.Priority,
                                Nominated = pair.Nominated
                            }
                        );
                    }  
                }
            }

            // OriginId is always null, the transmission direction is always "sendrecv" and the
            // remote endpoint type is always "peer", whatever the connection's actual media
            // direction.
            FabricSetup (new VALMEBEX.IceLink.CallStats.Data.Fabric.Setup.Request ()
                {
                    LocalId = _userId,
                    OriginId = null,
                    DeviceId = _deviceId,
                    Timestamp = DateTime.UtcNow,
                    RemoteId = _remoteId,
                    ConnectionId = connection.Id,
                    FabricTransmissionDirection = "sendrecv",
                    RemoteEndpointType = "peer",
                    LocalIceCandidates = localCandidates.ToArray (),
                    RemoteIceCandidates = remoteCandidates.ToArray (),
                    CandidatePairs = candidatePairList.ToArray ()
                }
            );
        }

        /// <summary>
        /// Converts the connection's current state to the service's lowercase string and sends it
        /// as a connection-state change; the state is read at call time, not passed in.
        /// </summary>
        internal void FabricConnectionStateChange(Connection connection)
        {
            string state = null;
            ConnectionState conState = connection.State;

            // Five states are mapped; any other enum value leaves state null, and the event is
            // still sent with a null NewState.
            if (conState == ConnectionState.Closed)
            {
                state = "closed";
            }
            else if (conState == ConnectionState.Connected)
            {
                state = "connected";
            }
            else if (conState == ConnectionState.Connecting)
            {
                state = "connecting";
            }
            else if (conState == ConnectionState.Failed)
            {
                state = "failed";
            }
            else if (conState == ConnectionState.New)
            {
                state = "new";
            }


            // The Result of the post is discarded, so a failed send is visible only in the log.
            FabricState (new VALMEBEX.IceLink.CallStats.Data.Fabric.StateChange.Request ()
                {
                    LocalId = _userId,
                    DeviceId = _deviceId,
                    Timestamp = DateTime.UtcNow,
                    RemoteId = _remoteId,
                    ConnectionId = connection.Id,
                    NewState = state,
                    ChangedState = ChangedStateType.ConnectionState
                }
            );
        }

        /// <summary>
        /// Same pattern as the connection-state method, but for the signalling state and tagged
        /// SignalingState.
        /// </summary>
        internal void  FabricSignallingStateChange(Connection connection)
        {
            string state = null;
            SignallingState sigState = connection.SignallingState;

            // Only Stable, HaveLocalOffer and HaveRemoteOffer are mapped; any other signalling
            // state is sent as null.
            if (sigState == SignallingState.Stable)
            {
                state = "stable";
            }
            else if (sigState == SignallingState.HaveLocalOffer)
            {
                state = "have-local-offer";
            }
            else if (sigState == SignallingState.HaveRemoteOffer)
            {
                state = "have-remote-offer";
            }

            FabricState (new VALMEBEX.IceLink.CallStats.Data.Fabric.StateChange.Request ()
                {
                    LocalId = _userId,
                    DeviceId = _deviceId,
                    Timestamp = DateTime.UtcNow,
                    RemoteId = _remoteId,
                    ConnectionId = connection.Id,
                    NewState = state,
                    ChangedState = ChangedStateType.SignalingState
                }
            );
        }

        /// <summary>
        /// Reports the ICE gathering state, tagged IceGatheringState; six enum values are mapped to
        /// lowercase strings.
        /// </summary>
        internal void  FabricIceGatheringStateChange(Connection connection)
        {
            string state = null;
            IceGatheringState iceState = connection.GatheringState;

            // Any gathering state outside these six comparisons leaves state null, which is still
            // posted.
            if (iceState == IceGatheringState.Closed)
            {
                state = "closed";
            }
            else if (iceState == IceGatheringState.Closing)
            {
                state = "closing";
            }
            else if (iceState == IceGatheringState.Complete)
            {
                state = "complete";
            }
            else if (iceState == IceGatheringState.Failed)
            {
                state = "failed";
            }
            else if (iceState == IceGatheringState.Gathering)
            {
                state = "gathering";
            }
            else if (iceState == IceGatheringState.New)
            {
                state = "new";
            }
                
            FabricState (new VALMEBEX.IceLink.CallStats.Data.Fabric.StateChange.Request ()
                {
                    LocalId = _userId,
                    DeviceId = _deviceId,
                    Timestamp = DateTime.UtcNow,
                    RemoteId = _remoteId,
                    ConnectionId = connection.Id,
                    NewState = state,
                    ChangedState = ChangedStateType.IceGatheringState
                }
            );
        }

        /// <summary>
        /// Reports the ICE connection state, tagged IceConnectionState; seven enum values are
        /// mapped and any other is sent as null.
        /// </summary>
        internal void  FabricIceConnectionStateChange(Connection connection)
        {
            string state = null;
            IceConnectionState iceState = connection.IceConnectionState;

            if (iceState == IceConnectionState.Checking)
            {
                state = "checking";
            }
            else if (iceState == IceConnectionState.Closed)
            {
                state = "closed";
            }
            else if (iceState == IceConnectionState.Completed)
            {
                state = "completed";
            }
            else if (iceState == IceConnectionState.Connected)
            {
                state = "connected";
            }
            else if (iceState == IceConnectionState.Disconnected)
            {
                state = "disconnected";
            }
            else if (iceState == IceConnectionState.Failed)
            {
                state = "failed";
            }
            else if (iceState == IceConnectionState.New)
            {
                state = "new";
            }

            // The Result is discarded here as in the other state-change senders.
            FabricState (new VALMEBEX.IceLink.CallStats.Data.Fabric.StateChange.Request ()
                {
                    LocalId = _userId,
                    DeviceId = _deviceId,
                    Timestamp = DateTime.UtcNow,
                    RemoteId = _remoteId,
                    ConnectionId = connection.Id,
                    NewState = state,
                    ChangedState = ChangedStateType.IceConnectionState
                }
            );
        }

        /// <summary>
        /// Builds the SSRC map: one inbound entry per media stream that has a receiver, filled from
        /// the remote SDP, and one outbound entry per stream that has a sender, filled from the
        /// local SDP, then posts them together.
        /// </summary>
        internal void SpecialSSRCMapEvent(Connection connection)
        {
            List<VALMEBEX.IceLink.CallStats.Data.Special.SsrcData> ssrcData = new List<VALMEBEX.IceLink.CallStats.Data.Special.SsrcData>();

            // Both descriptions are parsed up front, so the connection must already have its local
            // and remote descriptions set before this is called.
            Dictionary<string, string> localAttributes = SpecialSSRSDPAttributes (connection, false);
            Dictionary<string, string> remoteAttributes = SpecialSSRSDPAttributes (connection, true);

            ConnectionStats connStat = connection.GetStats().WaitForResult();
            foreach (MediaStreamStats mediaStreamStat in connStat.MediaStreams)
            {
                // The lowercased type is the key prefix, e.g. "audio" gives keys "audio-ssrc" and
                // "audio-cname"; keys are found only if the SDP media type written by
                // SpecialSSRSDPAttributes is the same lowercase string.
                string streamType = VALMEBEX.IceLink.Sdp.MediaType.FromStreamType (mediaStreamStat.Type).ToLower();

                // Receiving side uses the remote peer's SDP because the incoming SSRC is the one
                // the remote side announced.
                if (mediaStreamStat.Receiver != null)
                {
                    // Ssrc and CName use the indexer, so a receiving stream whose media type has
                    // no ssrc or cname in the remote SDP throws KeyNotFoundException out of this
                    // method; msid, mslabel and label are optional and become null.
                    ssrcData.Add (new VALMEBEX.IceLink.CallStats.Data.Special.SsrcData ()
                        {
                            Ssrc = remoteAttributes [streamType + "-ssrc"],
                            CName = remoteAttributes [streamType + "-cname"],
                            StreamType = "inbound",
                            ReportType = "remote",
                            MediaType = streamType,
                            UserId = _userId,
                            MSid = GetOptionalAttribute (remoteAttributes, streamType + "-msid"),
                            MSlabel = GetOptionalAttribute (remoteAttributes, streamType + "-mslabel"),
                            Label = GetOptionalAttribute (remoteAttributes, streamType + "-label"),
                            LocalStartTime = mediaStreamStat.Timestamp
                        }
                    );
                }

                // Sending side uses the local SDP, since the outgoing SSRC is the one this
                // endpoint announced.
                if (mediaStreamStat.Sender != null)
                {
                    ssrcData.Add (new VALMEBEX.IceLink.CallStats.Data.Special.SsrcData ()
                        {
                            Ssrc = localAttributes [streamType + "-ssrc"],
                            CName = localAttributes [streamType + "-cname"],
                            StreamType = "outbound",
                            ReportType = "local",
                            MediaType = streamType,
                            UserId = _userId,
                            MSid = GetOptionalAttribute (localAttributes, streamType + "-msid"),
                            MSlabel = GetOptionalAttribute (localAttributes, streamType + "-mslabel"),
                            Label = GetOptionalAttribute (localAttributes, streamType + "-label"),
                            LocalStartTime = mediaStreamStat.Timestamp
                        }
                    );
                }
            }
                
            // The Result is discarded; a media stream with neither receiver nor sender adds no
            // entry, and the map is posted even when empty.
            SSRCMap (new VALMEBEX.IceLink.CallStats.Data.Special.SSRC.Request ()
                {
                    LocalId = _userId,
                    DeviceId = _deviceId,
                    Timestamp = DateTime.UtcNow,
                    RemoteId = _remoteId,
                    ConnectionId = connection.Id,
                    SsrcData = ssrcData.ToArray ()
                }
            );
        }

        /// <summary>
        /// Returns null instead of throwing when the key is absent, for attributes the SDP may
        /// leave out.
        /// </summary>
        private static string GetOptionalAttribute(Dictionary<string, string> attributes, string key)
        {
            string value;
            return attributes.TryGetValue (key, out value) ? value : null;
        }

        /// <summary>
        /// Flattens the chosen SDP into keys of the form "&lt;media&gt;-&lt;attr&gt;", keeping the
        /// first value seen for each key. Example: a video section with "a=ssrc:111 cname:x" then
        /// "a=ssrc:222 cname:y" yields "video-ssrc"="111" and "video-cname"="x"; each key is filled
        /// independently, so the cname can come from a later SSRC if the first SSRC has none.
        /// </summary>
        private Dictionary<string, string> SpecialSSRSDPAttributes(Connection connection, bool isRemote)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            IEnumerable<VALMEBEX.IceLink.Sdp.MediaDescription> mediaDescriptions;
            if (isRemote) 
            {
                // RemoteDescription and its SdpMessage are dereferenced directly, so either being
                // null throws here.
                mediaDescriptions = connection.RemoteDescription.SdpMessage.MediaDescriptions;
            } 
            else 
            {
                mediaDescriptions = connection.LocalDescription.SdpMessage.MediaDescriptions;
            }

            foreach (VALMEBEX.IceLink.Sdp.MediaDescription media in mediaDescriptions)
            {
                foreach (VALMEBEX.IceLink.Sdp.Rtp.SsrcAttribute  ssrcAttr in media.GetSsrcAttributes ())
                {
                    // The SSRC key is added by the first ssrc attribute of each media type,
                    // whatever that attribute's name is; later SSRCs of the same media type are
                    // ignored.
                    string ssrcKey = media.Media.MediaType + "-ssrc";
                    if (!attributes.ContainsKey (ssrcKey)) 
                    {
                        attributes.Add (ssrcKey, ssrcAttr.SynchronizationSource.ToString());
                    }

                    string name = ssrcAttr.Name.ToString ();
                    string key = String.Format ("{0}-{1}", media.Media.MediaType, name);
                    // Only these four attribute names are kept; any other ssrc attribute name adds
                    // nothing beyond the SSRC key.
                    if (name == "cname" || name == "msid" || name == "mslabel" || name == "label")
                    {
                        // First value wins, so duplicates from later SSRC lines or a second
                        // section of the same media type are skipped rather than making Add throw.
                        if (!attributes.ContainsKey (key)) 
                        {
                            attributes.Add (key, ssrcAttr.Value);
                        }
                    }
                }
            }

            return attributes;
        }

        /// <summary>
        /// Takes one stats snapshot and flattens it into a list of typed entries (track,
        /// inbound-rtp, outbound-rtp, codec, transport, local-candidate, remote-candidate,
        /// candidate-pair), each carrying its own id and timestamp with cross-references by id,
        /// then posts them as one conference stats request.
        /// </summary>
        internal void SubmitConferenceStats (Connection connection)
        {
            List<VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics> cSStats = new List<VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics> ();
            ConnectionStats connStat = connection.GetStats().WaitForResult();

            foreach (MediaStreamStats mediaStreamStat in connStat.MediaStreams)
            {
                // Lowercased so the string comparisons below and the codec MimeType prefix use
                // "audio" or "video"; other media types get no track or rtp entries but still add
                // codec and transport entries.
                string mediaType = VALMEBEX.IceLink.Sdp.MediaType.FromStreamType (mediaStreamStat.Type).ToLower ();

                if (mediaStreamStat.Receiver != null)
                {
                    MediaReceiverStats rcvStat = mediaStreamStat.Receiver;
                    MediaTrackStats rcvTrackStat = rcvStat.Track;

                    // Audio track entries carry only frame counts, while the video branch below
                    // also copies FramesSent and the frame size.
                    if (mediaType == "audio")
                    {
                        if (rcvTrackStat != null)
                        {
                            cSStats.Add (new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                                {
                                    CsId = rcvTrackStat.Id,
                                    CsTimestamp = rcvTrackStat.Timestamp,
                                    CsType = "track",
                                    Kind = "audio",
                                    FramesReceived = rcvTrackStat.FramesReceived,
                                    FramesDecoded = rcvTrackStat.FramesDecoded,
                                    FramesDropped = rcvTrackStat.FramesDropped
                                }
                            );
                        }
                        // The inbound-rtp entry is added even when the track is null; TrackId,
                        // TransportId and CodecId become null when their source object is missing,
                        // so the entry never dereferences a null.
                        cSStats.Add (new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                        {
                            CsId = rcvStat.Id,
                            CsTimestamp = rcvStat.Timestamp,
                            CsType = "inbound-rtp",
                            Ssrc = rcvStat.SynchronizationSource,
                            IsRemote = false,
                            MediaType = mediaType,
                            TrackId = rcvStat.Track == null ? null : rcvStat.Track.Id,
                            TransportId = mediaStreamStat.Transport == null ? null : mediaStreamStat.Transport.Id,
                            CodecId = rcvStat.Codec == null ? null : rcvStat.Codec.Id,                                                                      
                            PacketsReceived = rcvStat.PacketsReceived,
                            BytesReceived = rcvStat.BytesReceived,
                            PacketsLost = rcvStat.PacketsLost,
                            Jitter = rcvStat.Jitter,
                        });
                    }
                    else if (mediaType == "video")
                    {
                        if (rcvTrackStat != null)
                        {
                            cSStats.Add (new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                                {
                                    CsId = rcvTrackStat.Id,
                                    CsTimestamp = rcvTrackStat.Timestamp,
                                    CsType = "track",
                                    Kind = "video",
                                    FramesSent = rcvTrackStat.FramesSent,
                                    FrameHeight = rcvTrackStat.FrameHeight,
                                    FrameWidth = rcvTrackStat.FrameWidth,
                                    FramesReceived = rcvTrackStat.FramesReceived,
                                    FramesDecoded = rcvTrackStat.FramesDecoded,
                                    FramesDropped = rcvTrackStat.FramesDropped                                                                   
                                }
                            );
                        }
                        // Video inbound-rtp adds the FIR, PLI, NACK and SLI feedback counters that
                        // the audio entry leaves out.
                        cSStats.Add (new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                        {
                            CsId = rcvStat.Id,
                            CsTimestamp = rcvStat.Timestamp,
                            CsType = "inbound-rtp",
                            Ssrc = rcvStat.SynchronizationSource,
                            IsRemote = false,
                            MediaType = mediaType,
                            TrackId = rcvStat.Track == null ? null : rcvStat.Track.Id,
                            TransportId = mediaStreamStat.Transport == null ? null : mediaStreamStat.Transport.Id,
                            CodecId = rcvStat.Codec == null ? null : rcvStat.Codec.Id,
                            FirCount = rcvStat.FirCount,
                            PliCount = rcvStat.PliCount,
                            NackCount = rcvStat.NackCount,
                            PacketsReceived = rcvStat.PacketsReceived,
                            BytesReceived = rcvStat.BytesReceived,
                            PacketsLost = rcvStat.PacketsLost,
                            Jitter = rcvStat.Jitter,
                            SliCount = rcvStat.SliCount
                        });
                    }

                    // One codec entry per receiver. Example: a codec named "OPUS" on an audio
                    // stream gives MimeType "audio/opus". The receiver entry also copies
                    // CodecType, which the sender's codec entry does not.
                    CodecStats rcvCodecStat = rcvStat.Codec;
                    if (rcvCodecStat != null)
                    {
                        cSStats.Add(new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                            {
                            CsId = rcvCodecStat.Id,
                            CsTimestamp = rcvCodecStat.Timestamp,
                            CsType = "codec",
                            MimeType = mediaType + "/" + rcvCodecStat.Name.ToLower(),                         
                            CodecType = rcvCodecStat.CodecType,
                            PayloadType = rcvCodecStat.PayloadType,
                            ClockRate = rcvCodecStat.ClockRate,                          
                            }
                        );
                    }
                }

                // The sender side mirrors the receiver side, producing track, outbound-rtp and
                // codec entries with sent counters in place of received ones.
                if (mediaStreamStat.Sender != null)
                {
                    MediaSenderStats senderStat = mediaStreamStat.Sender;
                    MediaTrackStats senderTrackStat = senderStat.Track;
                    if (mediaType == "audio")
                    {
                        if (senderTrackStat != null)
                        {
                            cSStats.Add (new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                                {
                                    CsId = senderTrackStat.Id,
                                    CsTimestamp = senderTrackStat.Timestamp,
                                    CsType = "track",
                                    Kind = "audio",
                                    FramesReceived = senderTrackStat.FramesReceived,
                                    FramesDecoded = senderTrackStat.FramesDecoded,
                                    FramesDropped = senderTrackStat.FramesDropped
                                }
                            );
                        }

                        // Outbound audio carries only packet and byte counts; outbound video below
                        // adds the FIR, PLI and NACK counters.
                        cSStats.Add (new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                        {
                            CsId = senderStat.Id,
                            CsTimestamp = senderStat.Timestamp,
                            CsType = "outbound-rtp",
                            Ssrc = senderStat.SynchronizationSource,
                            IsRemote = false,
                            MediaType = mediaType,
                            CodecId = senderStat.Codec == null ? null : senderStat.Codec.Id,
                            TrackId = senderStat.Track == null ? null : senderStat.Track.Id,
                            TransportId = mediaStreamStat.Transport == null ? null : mediaStreamStat.Transport.Id,
                            PacketsSent = senderStat.PacketsSent,
                            BytesSent = senderStat.BytesSent
                        });
                    }
                    else if (mediaType == "video")
                    {
                        if (senderTrackStat != null)
                        {
                            cSStats.Add (new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                                {
                                    CsId       = senderTrackStat.Id,
                                    CsTimestamp = senderTrackStat.Timestamp,
                                    CsType = "track",
                                    Kind = "video",
                                    FramesSent = senderTrackStat.FramesSent,
                                    FrameHeight = senderTrackStat.FrameHeight,
                                    FrameWidth = senderTrackStat.FrameWidth,
                                    FramesReceived = senderTrackStat.FramesReceived,
                                    FramesDecoded = senderTrackStat.FramesDecoded,
                                    FramesDropped = senderTrackStat.FramesDropped                                        
                                }
                            );
                        }

                        cSStats.Add (new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                        {
                            CsId = senderStat.Id,
                            CsTimestamp = senderStat.Timestamp,
                            CsType = "outbound-rtp",
                            Ssrc = senderStat.SynchronizationSource,
                            IsRemote = false,
                            MediaType = mediaType,
                            CodecId = senderStat.Codec == null ? null : senderStat.Codec.Id,
                            FirCount = senderStat.FirCount,
                            PliCount = senderStat.PliCount,
                            NackCount = senderStat.NackCount,
                            TrackId = senderStat.Track == null ? null : senderStat.Track.Id,
                            TransportId = mediaStreamStat.Transport == null ? null : mediaStreamStat.Transport.Id,
                            PacketsSent = senderStat.PacketsSent,
                            BytesSent = senderStat.BytesSent
                        });
                    }

                    // If sender and receiver use the same codec stats object, the same codec id
                    // appears twice in the list.
                    CodecStats sendCodecStat = senderStat.Codec;
                    if (sendCodecStat != null)
                    {
                        cSStats.Add(new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                            {
                            CsId = sendCodecStat.Id,
                            CsTimestamp = sendCodecStat.Timestamp,
                            CsType = "codec",
                            MimeType = mediaType + "/" + sendCodecStat.Name.ToLower(),   
                            PayloadType = sendCodecStat.PayloadType,
                            ClockRate =  sendCodecStat.ClockRate
                            }
                        );
                    }

                }

                // The transport entry is emitted per media stream, so a transport shared by
                // several streams is listed once for each of them along with its candidates and
                // pairs.
                TransportStats transStat = mediaStreamStat.Transport;
                if (transStat != null)                
                {
                    cSStats.Add(new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                        {
                        CsId = transStat.Id,
                        CsTimestamp = transStat.Timestamp,
                        CsType = "transport",
                        BytesSent = transStat.BytesSent,
                        BytesReceived = transStat.BytesReceived,
                        SelectedCandidatePairId = transStat.ActiveCandidatePair == null ? null : transStat.ActiveCandidatePair.Id,
                        LocalCertificateId = transStat.LocalCertificate == null ? null : transStat.LocalCertificate.Fingerprint.Substring (0, 11) + "......" + transStat.LocalCertificate.Fingerprint.Substring (transStat.LocalCertificate.Fingerprint.Length - 11),
                        RemoteCertificateId = transStat.RemoteCertificate == null ? null : transStat.RemoteCertificate.Fingerprint.Substring (0, 11) + "......" + transStat.RemoteCertificate.Fingerprint.Substring (transStat.RemoteCertificate.Fingerprint.Length - 11)
                        }
                    );

                    // Each candidate is linked back to its transport through TransportId, and
                    // IsRemote separates local from remote entries.
                    foreach (CandidateStats localCanStat in transStat.LocalCandidates)
                    {
                        cSStats.Add(new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                            {
                            CsId = localCanStat.Id,
                            CsTimestamp = localCanStat.Timestamp,
                            CsType = "local-candidate",              
                            TransportId = transStat.Id,
                            IsRemote = false,
                            IP = localCanStat.IPAddress,
                            Port = localCanStat.Port,
                            ProtocolType = localCanStat.Protocol,
                            CandidateType = localCanStat.Type,
                            Priority = localCanStat.Priority,
                            }
                        );
                    }

                    foreach (CandidateStats remoteCanStat in transStat.RemoteCandidates)
                    {
                        cSStats.Add(new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                            {
                            CsId = remoteCanStat.Id,
                            CsTimestamp = remoteCanStat.Timestamp,
                            CsType = "remote-candidate",              
                            TransportId = transStat.Id,
                            IsRemote = true, 
                            IP = remoteCanStat.IPAddress,
                            Port = remoteCanStat.Port,
                            ProtocolType = remoteCanStat.Protocol,
                            CandidateType = remoteCanStat.Type,
                            Priority = remoteCanStat.Priority,
                            }
                        );
                    }

                   // Candidate pairs carry round-trip times and request/response counters;
                   // RequestsReceived and ResponsesSent are always sent as 0.
                   foreach (CandidatePairStats candPairStat in transStat.CandidatePairs)
                    {
                        cSStats.Add(new VALMEBEX.IceLink.CallStats.Data.Stats.CSStatistics ()
                            {
                            CsId = candPairStat.Id,
                            CsTimestamp = candPairStat.Timestamp,
                            CsType = "candidate-pair",
                            TransportId = transStat.Id,
                            LocalCandidateId = candPairStat.LocalCandidateId,
                            RemoteCandidateId = candPairStat.RemoteCandidateId,
                            State =  candPairStat.State,
                            Priority = candPairStat.Priority,
                            Nominated = candPairStat.Nominated, 
                            BytesSent = candPairStat.BytesSent,
                            BytesReceived = candPairStat.BytesReceived,
                            TotalRoundTripTime = candPairStat.TotalRoundTripTime,
                            CurrentRoundTripTime = candPairStat.CurrentRoundTripTime,
                            RequestsReceived = 0,
                            RequestsSent = candPairStat.RequestsSent,
                            ResponsesReceived = candPairStat.ResponsesReceived,
                            ResponsesSent = 0,
                            ConsentRequestsSent = candPairStat.ConsentRequestsSent
                            }
                        );
                    }  
                }              
            }  

            // The request is built even when the list is empty; the count check below decides
            // whether it is sent.
            VALMEBEX.IceLink.CallStats.Data.Stats.Conference.Request statsData = new VALMEBEX.IceLink.CallStats.Data.Stats.Conference.Request ()
                { 
                    LocalId = _userId,
                    RemoteId = _remoteId,
                    DeviceId = _deviceId, 
                    Timestamp = DateTime.UtcNow,
                    ConnectionId = connection.Id,
                    Statistics = cSStats.ToArray ()
                };

            // Sends only when at least one entry was produced, e.g. a connection whose snapshot
            // has no media streams sends nothing; the Result is discarded.
            if (cSStats.Count > 0)
            {
                ConferenceStats (statsData);
            }
        }

        /// <summary>
        /// Registers the user in the conference and, on Success, stores the UcId from the response
        /// in _ucId, which every later endpoint path needs; the Result is returned so the caller
        /// can tell whether registration worked.
        /// </summary>
        internal Result JoinConference(VALMEBEX.IceLink.CallStats.Data.User.JoinConference.EndPointInfo endPointInfo)
        {
            VALMEBEX.IceLink.CallStats.Data.User.JoinConference.Request userData = 
                new VALMEBEX.IceLink.CallStats.Data.User.JoinConference.Request()
                { 
                    LocalId = _userId, 
                    DeviceId = _deviceId, 
                    Timestamp = DateTime.UtcNow,  
                    EndPointInfo = endPointInfo
                };

            if (userData != null)
            {
                // The join endpoint path has no _ucId segment, so this post works before any _ucId
                // exists.
                Result result = PostData (EventType.User_Action_Join_Conference, userData.ToJson());

                // On Failed or Error, _ucId keeps its previous value and later events go to a path
                // built from it.
                if (result.Type == ResultType.Success)
                {
                    VALMEBEX.IceLink.CallStats.Data.User.JoinConference.Response response = 
                        VALMEBEX.IceLink.CallStats.Data.User.JoinConference.Response.FromJson (result.Response);
                    
                    _ucId = response.UcId;
                }
                
                return result;
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Keep-alive post for the user; its path includes _ucId, so it belongs after a successful
        /// JoinConference.
        /// </summary>
        internal Result UserAlive()
        {
            VALMEBEX.IceLink.CallStats.Data.User.Alive.Request userData = new VALMEBEX.IceLink.CallStats.Data.User.Alive.Request()
                { 
                    LocalId = _userId, 
                    DeviceId = _deviceId, 
                    Timestamp = DateTime.UtcNow 
                };

            if (userData != null)
            {
                return PostData(EventType.User_Action_Alive, userData.ToJson());
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Posts a caller-built user details request as it is; only the null check stands between
        /// it and PostData.
        /// </summary>
        private Result UserDetails(VALMEBEX.IceLink.CallStats.Data.User.Details.Request eventData)
        {
            if (eventData != null)
            {
                return PostData(EventType.User_Action_Details, eventData.ToJson());
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Reports that the user left the conference, using the same _ucId-based path as the other
        /// user events.
        /// </summary>
        internal Result UserLeft()
        {
            VALMEBEX.IceLink.CallStats.Data.User.Left.Request userData = new VALMEBEX.IceLink.CallStats.Data.User.Left.Request()
                { 
                    LocalId = _userId, 
                    DeviceId = _deviceId, 
                    Timestamp = DateTime.UtcNow 
                };

            if (userData != null)
            {
                return PostData(EventType.User_Action_Left, userData.ToJson());
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Wrapper used by FabricSetUpEvent; null input yields an Error result with a fixed message
        /// instead of a post.
        /// </summary>
        private Result FabricSetup(VALMEBEX.IceLink.CallStats.Data.Fabric.Setup.Request eventData)
        {
            if (eventData != null)
            {
                return PostData(EventType.Fabric_Setup, eventData.ToJson());
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Shared by all four state-change senders; the event type is the same for each and
        /// ChangedState in the payload tells them apart.
        /// </summary>
        private Result FabricState(VALMEBEX.IceLink.CallStats.Data.Fabric.StateChange.Request eventData)
        {
            if (eventData != null)
            {
                return PostData(EventType.Fabric_State_Change, eventData.ToJson());
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Builds and posts the termination event for this connection and returns the Result,
        /// unlike the setup and state-change senders.
        /// </summary>
        internal Result FabricTerminated(Connection connection)
        {
            VALMEBEX.IceLink.CallStats.Data.Fabric.Terminated.Request fabricTermData = new VALMEBEX.IceLink.CallStats.Data.Fabric.Terminated.Request()
                {
                    LocalId = _userId,
                    DeviceId = _deviceId,
                    Timestamp = DateTime.UtcNow,
                    RemoteId = _remoteId,
                    ConnectionId = connection.Id
                };

            if (fabricTermData != null)
            {
                return PostData (EventType.Fabric_Terminated, fabricTermData.ToJson());
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Wrapper used by SpecialSSRCMapEvent; null input yields an Error result instead of a
        /// post.
        /// </summary>
        private Result SSRCMap(VALMEBEX.IceLink.CallStats.Data.Special.SSRC.Request eventData)
        {
            if (eventData != null)
            {
                return PostData(EventType.SSRC_Map, eventData.ToJson());
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Wrapper used by SubmitConferenceStats; its event type is the only one PostData sends to
        /// the stats host.
        /// </summary>
        private Result ConferenceStats(VALMEBEX.IceLink.CallStats.Data.Stats.Conference.Request eventData)
        {
            if (eventData != null)
            {
                return PostData(EventType.Stats_Conference, eventData.ToJson());
            }

            return new Result()
            {
                Type = ResultType.Error,
                Response = "Event data can't be empty"
            };
        }

        /// <summary>
        /// Maps an event type to its path under the app and conference. Example: app "A",
        /// conference "C", _ucId "U" and User_Action_Alive give
        /// "/v1/apps/A/conferences/C/U/events/user/alive". Event types not listed return null.
        /// </summary>
        private string GetEndpoint(EventType eventType)
        { 
            string endPoint = null;

            switch(eventType)
            {
                case EventType.User_Action_Join_Conference:
                    // Only the join path leaves out _ucId, because the join reply is what supplies
                    // it.
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}", _applicationId, _confId);
                    break;
                case EventType.User_Action_Alive:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/user/alive", _applicationId, _confId, _ucId);
                    break;
                case EventType.User_Action_Details:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/userdetails", _applicationId, _confId, _ucId);
                    break;
                case EventType.User_Action_Left:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/user/left", _applicationId, _confId, _ucId);
                    break;
                case EventType.Fabric_Setup:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/fabric/setup", _applicationId, _confId, _ucId);
                    break;
                case EventType.Fabric_Setup_Failed:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/fabric/setupfailed", _applicationId, _confId, _ucId);
                    break;
                case EventType.Fabric_Terminated:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/fabric/terminated", _applicationId, _confId, _ucId);
                    break;
                case EventType.Fabric_State_Change:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/fabric/statechange", _applicationId, _confId, _ucId);
                    break;
                case EventType.Fabric_Dropped:
                    // Fabric_Dropped shares no path with the other fabric events; it posts to the
                    // status path.
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/fabric/status", _applicationId, _confId, _ucId);
                    break;
                case EventType.Fabric_Action:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/fabric/actions", _applicationId, _confId, _ucId);
                    break;
                case EventType.Stats_Conference:
                    // Conference stats and system stats both sit under the stats path; PostData
                    // sends only Stats_Conference to the stats host.
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/stats", _applicationId, _confId, _ucId);
                    break;
                case EventType.Stats_System:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/stats/system", _applicationId, _confId, _ucId);
                    break;
                case EventType.SDP:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/sdp", _applicationId, _confId, _ucId);
                    break;
                case EventType.SSRC_Map:
                    endPoint = String.Format("/v1/apps/{0}/conferences/{1}/{2}/events/ssrcmap", _applicationId, _confId, _ucId);
                    break;
            }
            return endPoint;
        }

        /// <summary>
        /// Returns the cached token while Utility.IsExpired reports it as valid; otherwise signs a
        /// new JWT and exchanges it at the auth host. A non-200 reply leaves the old value, and a
        /// thrown exception propagates to PostData's catch.
        /// </summary>
        private string GetAccessToken()
        {
            if (Utility.IsExpired(_accessToken))
            {
                string token = GenerateJwtToken();

                HttpRequestArgs httpData = new HttpRequestArgs ();
                // Form-encoded body: the signed JWT goes in as the authorization code, and
                // client_id joins user and application ids with "@", e.g. "u1@app9".
                httpData.TextContent = String.Format ("grant_type=authorization_code&code={0}&client_id={1}@{2}", token, _userId, _applicationId);
                httpData.Method = HttpMethod.Post;
                httpData.Url = String.Format ("{0}{1}", "https://auth.callstats.io", "/authenticate");
                httpData.Timeout = 15000; // timeout
                // Content-Type is set explicitly because the auth endpoint takes form fields, not
                // the JSON used by the event posts.
                httpData.Headers["Content-Type"] = "application/x-www-form-urlencoded"; 

                HttpResponseArgs response = _httpClient.SendText (httpData);

				if(response.StatusCode == 200) 
                {
                    string textContent = response.TextContent;
					VALMEBEX.IceLink.CallStats.Data.JwtToken resObj = VALMEBEX.IceLink.CallStats.Data.JwtToken.FromJson(textContent);
                    // Only the access token is kept; any other fields of the reply are dropped.
                    _accessToken = resObj.AccessToken;
				} 
				else 
				{					
                    // A non-200 reply is only logged; the caller still gets the previous token.
                    _log.Error ("Token Error : " , response.Exception);
				}
            }

            return _accessToken;
        }

        /// <summary>
        /// Builds and signs a new claim set on each call. With _tokenValidity 10, exp is now + 600
        /// seconds and nbf is now - 600 seconds, so the token is valid over a window starting 10
        /// minutes back and ending 10 minutes ahead, allowing for clock skew.
        /// </summary>
        private string GenerateJwtToken()
        {
            DateTime now = DateTime.UtcNow;

            long iat = UnixTimestamp.DateTimeToUnix (now);
            long exp = UnixTimestamp.DateTimeToUnix (now.AddSeconds (_tokenValidity * 60));
            long nbf = UnixTimestamp.DateTimeToUnix (now.AddSeconds (-(_tokenValidity * 60)));

            VALMEBEX.IceLink.CallStats.Data.JwtClaim claim = new VALMEBEX.IceLink.CallStats.Data.JwtClaim();

            claim.UserId = _userId;
            claim.ApplicationId = _applicationId;
            claim.EcdsaPublicKeyId = _ecdsaPublicKeyId;
            // A fresh GUID per token gives each JWT a distinct id even when two are made in the
            // same second.
            claim.JwtId = Guid.NewGuid ().ToString ();
            claim.IssuedAt = iat;
            claim.NotBefore = nbf;
            claim.Expiry = exp;

            // Utility.SignJWT signs with the ECDSA private key; the result is sent as the code in
            // the token exchange and is never cached itself.
            return Utility.SignJWT(_privateKey, claim);
        }
    }
}
