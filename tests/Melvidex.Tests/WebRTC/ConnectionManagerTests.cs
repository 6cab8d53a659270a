/*
 * Runs a whole video call inside one process, with two ConnectionManager sides that each have
 * local media and one connection. The offer and answer pass through JSON in the same form
 * signalling delivers them. The caller's ICE candidates are relayed to the callee as attribute
 * values without the "a=" prefix. The test waits until a caller camera frame is decoded at the
 * callee and both connections are Connected. It then closes the caller and waits for the callee to
 * close and drop its remote media.
 */
using System;
using System.Linq;
using System.Threading;
using Melvidex.Infrastructure.WebRTC;
using VALMEBEX.IceLink;
using Xunit;

namespace Melvidex.Tests.WebRTC
{
	public class ConnectionManagerTests
	{
		// A side of a call set up as WebRTCPlatformService.Startup and StartCall do (video on both ways).
		static ConnectionManager Side(string peerId, out Connection connection)
		{
			ConnectionManager.GenerateCertificate();
			var manager = new ConnectionManager { SessionId = peerId, EnableVideoSend = true, EnableVideoReceive = true, IsRemoteVideoEnabled = true };
			// WaitForResult blocks until local media has started, before the connection is
			// created.
			manager.StartLocalMedia(null, null).WaitForResult();
			connection = manager.CreateConnection(peerId);
			return manager;
		}

		// What arrives through WebRTCService: {"type", "sdpMessage"} JSON, and "a="-less candidate attributes.
		static SessionDescription Signalled(SessionDescription description)
		{
			// Writes the description as the {"type", "sdpMessage"} JSON that arrives by
			// signalling.
			var json = System.Text.Json.JsonSerializer.Serialize(new { type = description.IsOffer ? "offer" : "answer", sdpMessage = description.SdpMessage.ToString() });
			var signalled = SessionDescription.FromJson(json);
			// After parsing, the type is set again from the original description.
			signalled.Type = description.Type;
			return signalled;
		}

		[Fact]
		public void CallerAndCalleeConnectAndTheCallersCameraFrameIsDecodedAtTheCallee()
		{
			Connection caller, callee;
			var callerManager = Side("callee-connection", out caller);
			var calleeManager = Side("caller-connection", out callee);
			var decoded = new ManualResetEventSlim();
			VideoBuffer picture = null;
			// Single requires exactly one remote media at the callee; its decoder signals the
			// first decoded frame.
			calleeManager.RemoteMedias.Single().VideoDecoder.OnRaiseFrame += frame => { picture = frame.GetBuffer(VideoFormat.I420); decoded.Set(); };
			// Only the caller's candidates are relayed. Substring(2) drops the "a=" prefix, and
			// the candidate is rebuilt from the remaining attribute value.
			caller.OnLocalCandidate += (c, candidate) => callee.AddRemoteCandidate(new Candidate
			{
				SdpMediaIndex = candidate.SdpMediaIndex,
				SdpCandidateAttribute = VALMEBEX.IceLink.Sdp.Ice.CandidateAttribute.FromAttributeValue(candidate.SdpCandidateAttribute.ToString().Substring(2))
			});

			// Each Then starts after the previous step completes: offer, caller local, callee
			// remote, answer, callee local, caller remote. Each parameter holds the previous
			// step's result.
			var answered = caller.CreateOffer()
				.Then(offer => caller.SetLocalDescription(offer))
				.Then(offer => callee.SetRemoteDescription(Signalled(offer)))
				.Then(offer => callee.CreateAnswer())
				.Then(answer => callee.SetLocalDescription(answer))
				.Then(answer => caller.SetRemoteDescription(Signalled(answer)));
			answered.WaitForResult();

			// Allows ten seconds for media to flow and the first frame to be decoded.
			Assert.True(decoded.Wait(TimeSpan.FromSeconds(10)));
			Assert.Equal(ConnectionState.Connected, caller.State);
			Assert.Equal(ConnectionState.Connected, callee.State);
			Assert.Equal(640, picture.Width);
			Assert.Equal(480, picture.Height);

			caller.Close();
			// Waits up to five seconds for the close to reach the callee. The assertions that
			// follow report a timeout as a failure.
			SpinWait.SpinUntil(() => callee.State == ConnectionState.Closed && !calleeManager.RemoteMedias.Any(), TimeSpan.FromSeconds(5));
			Assert.Equal(ConnectionState.Closed, callee.State);
			Assert.Empty(calleeManager.RemoteMedias);
			// Stops both sides' local media after the call ends.
			callerManager.StopLocalMedia().WaitForResult();
			calleeManager.StopLocalMedia().WaitForResult();
		}
	}
}
