/*
 * Tests the IceLink callstats client against an HTTP server on loopback. FakeCallStats takes a
 * free port, points CALLSTATS_BASE_URL at it, logs each request's path, Authorization header and
 * body, and answers with a function of the path. Accept plays a successful exchange: authenticate
 * returns AccessToken, creating conf-1 returns ucID "uc-7", and anything else returns success. The
 * tests then look through the log to check the P-256-signed JWT, reuse of the bearer token, the
 * fabric setup contents and a refused authentication.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using VALMEBEX.IceLink;
using VALMEBEX.IceLink.CallStats;
using VALMEBEX.IceLink.CallStats.Data.User.JoinConference;
using Xunit;

namespace Melvidex.Tests.CallStats
{
	public class CallStatsClientTests
	{
		// A callstats.io on 127.0.0.1 (reached through CALLSTATS_BASE_URL): records each request, answers with the given function.
		class FakeCallStats : IDisposable
		{
			/// <summary>
			/// Requests is filled by the listener's background task and read by the test thread, so
			/// both sides lock on it.
			/// </summary>
			readonly HttpListener _Listener = new HttpListener();
			public readonly List<(string Path, string Authorization, string Body)> Requests = new List<(string, string, string)>();

			public FakeCallStats(Func<string, (int, string)> answer)
			{
				// Port 0 lets the OS choose a free port. The probe is stopped before the
				// HttpListener registers a prefix on that port.
				var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				_Listener.Prefixes.Add(url);
				_Listener.Start();
				// The variable is process-wide, so any client created while this server lives
				// sends to it. Dispose clears it again.
				Environment.SetEnvironmentVariable("CALLSTATS_BASE_URL", url);
				Task.Run(() =>
				{
					while (_Listener.IsListening)
					{
						// Blocks until a request arrives. Requests are handled one at a time, in
						// arrival order.
						var context = _Listener.GetContext();
						var body = new StreamReader(context.Request.InputStream).ReadToEnd();
						var path = context.Request.Url.AbsolutePath;
						// The request is logged before it is answered, so it is already in the
						// list by the time the client reads the response.
						lock (Requests) Requests.Add((path, context.Request.Headers["Authorization"], body));
						var (status, text) = answer(path);
						context.Response.StatusCode = status;
						var bytes = Encoding.UTF8.GetBytes(text);
						context.Response.OutputStream.Write(bytes, 0, bytes.Length);
						context.Response.Close();
					}
				});
			}

			public (string Path, string Authorization, string Body) Request(string pathEnd)
			{
				// Does not wait. First throws when no logged path ends with pathEnd, which fails
				// the test, and returns the earliest match when several do.
				lock (Requests) return Requests.First(r => r.Path.EndsWith(pathEnd));
			}

			public void Dispose()
			{
				Environment.SetEnvironmentVariable("CALLSTATS_BASE_URL", null);
				_Listener.Close();
			}
		}

		/// <summary>
		/// A three-part dotted token whose middle part is base64url JSON with exp set 600 seconds
		/// after the class's static initialisation. The same value is returned by every
		/// authenticate answer and expected back in Bearer headers.
		/// </summary>
		static readonly string AccessToken = "e30." + Base64Url(Encoding.UTF8.GetBytes("{\"exp\":" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600) + "}")) + ".c2ln";

		static (int, string) Accept(string path)
		{
			// The conference-create path is the one ending exactly in "/conferences/conf-1". Its
			// ucID, "uc-7", is the value that shows up in later event paths such as
			// ".../conf-1/uc-7/events/user/alive".
			return path.EndsWith("/authenticate") ? (200, "{\"access_token\":\"" + AccessToken + "\",\"token_type\":\"bearer\",\"expires_in\":600}")
				: path.EndsWith("/conferences/conf-1") ? (200, "{\"status\":\"success\",\"ucID\":\"uc-7\"}")
				: (200, "{\"status\":\"success\"}");
		}

		static string Base64Url(byte[] data)
		{
			// Standard Base64 with padding dropped and the URL-safe alphabet used. For example,
			// "ab+/==" becomes "ab-_".
			return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		static byte[] FromBase64Url(string text)
		{
			text = text.Replace('-', '+').Replace('_', '/');
			// Restores the padding. A 6-character input gets (4 - 6 % 4) % 4 = 2 '=' characters,
			// while an 8-character input gets (4 - 0) % 4 = 0.
			return Convert.FromBase64String(text + new string('=', (4 - text.Length % 4) % 4));
		}

		[Fact]
		public void JoinSignsItsJwtWithTheKeyAndUsesTheTokenAndConferenceItGetsBack()
		{
			// The test keeps the key pair to verify the signature later, while ApiManager only
			// receives the PEM export.
			var ecdsa = ECDsa.Create(ECCurve.NamedCurves.nistP256);
			using (var server = new FakeCallStats(Accept))
			{
				var api = new ApiManager("user-1", "device-1", "conf-1", "remote-1", EcdsaKey.FromPem(ecdsa.ExportECPrivateKeyPem()), "app-1", "key-1", 5);

				var joined = api.JoinConference(new EndPointInfo { Os = VALMEBEX.IceLink.OperatingSystem.Android });
				api.UserAlive();

				Assert.Equal(ResultType.Success, joined.Type);
				// The form body is split on '&' and '='. Values are compared exactly as they
				// appear in the body, without URL-decoding.
				var form = server.Request("/callstats/auth.callstats.io/authenticate").Body.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
				Assert.Equal("authorization_code", form["grant_type"]);
				Assert.Equal("user-1@app-1", form["client_id"]);
				var jwt = form["code"].Split('.');
				// The signing input is header + "." + payload, hashed with SHA-256. VerifyData
				// reads the signature as fixed-width r followed by s, which is the layout ES256
				// uses.
				Assert.True(ecdsa.VerifyData(Encoding.UTF8.GetBytes(jwt[0] + "." + jwt[1]), FromBase64Url(jwt[2]), HashAlgorithmName.SHA256));
				Assert.Equal("ES256", JsonDocument.Parse(FromBase64Url(jwt[0])).RootElement.GetProperty("alg").GetString());
				var claims = JsonDocument.Parse(FromBase64Url(jwt[1])).RootElement;
				Assert.Equal("user-1", claims.GetProperty("userID").GetString());
				Assert.Equal("app-1", claims.GetProperty("appID").GetString());
				Assert.Equal("key-1", claims.GetProperty("keyID").GetString());
				// Only the lifetime is pinned, not absolute times: exp minus iat must be 300
				// seconds.
				Assert.Equal(300, claims.GetProperty("exp").GetInt64() - claims.GetProperty("iat").GetInt64());
				// The access token from authenticate must be sent as a Bearer token on both the
				// conference create and the user-alive event.
				Assert.Equal("Bearer " + AccessToken, server.Request("/callstats/events.callstats.io/v1/apps/app-1/conferences/conf-1").Authorization);
				Assert.Equal("Bearer " + AccessToken, server.Request("/v1/apps/app-1/conferences/conf-1/uc-7/events/user/alive").Authorization);
			}
		}

		[Fact]
		public void ConnectedConnectionReportsItsCandidatePairInTheFabricSetup()
		{
			// Both descriptions carry empty SDP messages. The stats hold one video stream with one
			// local candidate, one remote candidate and one nominated, succeeded pair between
			// them.
			var connection = new Connection { LocalDescription = new SessionDescription { SdpMessage = new VALMEBEX.IceLink.Sdp.Message() }, RemoteDescription = new SessionDescription { SdpMessage = new VALMEBEX.IceLink.Sdp.Message() } };
			connection.Stats.MediaStreams = new[] { new MediaStreamStats { Type = StreamType.Video, Transport = new TransportStats
			{
				LocalCandidates = new[] { new CandidateStats { Id = "local-1", IPAddress = "10.0.0.2", Port = 50000, Protocol = ProtocolType.UDP, Type = CandidateType.Host } },
				RemoteCandidates = new[] { new CandidateStats { Id = "remote-1", IPAddress = "10.0.0.3", Port = 50001, Protocol = ProtocolType.UDP, Type = CandidateType.ServerReflexive } },
				CandidatePairs = new[] { new CandidatePairStats { Id = "pair-1", LocalCandidateId = "local-1", RemoteCandidateId = "remote-1", State = CandidatePairState.Succeeded, Nominated = true, Priority = 7 } }
			} } };
			using (var server = new FakeCallStats(Accept))
			{
				new Client(EcdsaKey.FromPem(ECDsa.Create(ECCurve.NamedCurves.nistP256).ExportECPrivateKeyPem()), "app-1", "key-1").AddConnection(connection, "user-1", "conf-1", "remote-1", "device-1");

				// Setting Connected is what the test relies on to produce the fabric setup
				// request, which is looked up right after with no wait.
				connection.State = ConnectionState.Connected;
				var setup = JsonDocument.Parse(server.Request("/conferences/conf-1/uc-7/events/fabric/setup").Body).RootElement;
				connection.State = ConnectionState.Closed;

				Assert.Equal(connection.Id, setup.GetProperty("connectionID").GetString());
				var pair = setup.GetProperty("iceCandidatePairs")[0];
				Assert.Equal("pair-1", pair.GetProperty("id").GetString());
				Assert.Equal("local-1", pair.GetProperty("localCandidateId").GetString());
				Assert.Equal("remote-1", pair.GetProperty("remoteCandidateId").GetString());
				// Enum members appear lowercased in the JSON: Succeeded becomes "succeeded" and,
				// below, UDP becomes "udp".
				Assert.Equal("succeeded", pair.GetProperty("state").GetString());
				Assert.True(pair.GetProperty("nominated").GetBoolean());
				Assert.Equal("udp", setup.GetProperty("localIceCandidates")[0].GetProperty("transport").GetString());
				// A remote candidate's IPAddress is sent under the key "ip".
				Assert.Equal("10.0.0.3", setup.GetProperty("remoteIceCandidates")[0].GetProperty("ip").GetString());
			}
		}

		[Fact]
		public void FabricDroppedKeepsItsDelayInTheJson()
		{
			// Round-trips the lowercase delay member, both as the JSON property "delay" and back
			// through FromJson.
			var json = new VALMEBEX.IceLink.CallStats.Data.Fabric.Dropped.Request { ConnectionId = "connection-1", delay = 250 }.ToJson();

			Assert.Equal(250, JsonDocument.Parse(json).RootElement.GetProperty("delay").GetInt64());
			Assert.Equal(250, VALMEBEX.IceLink.CallStats.Data.Fabric.Dropped.Request.FromJson(json).delay);
		}

		[Fact]
		public void RefusedAuthenticationComesBackAsAFailedResult()
		{
			// Every path, including authenticate, gets 401 with the same body.
			using (var server = new FakeCallStats(path => (401, "{\"error\":\"invalid_grant\"}")))
			{
				var api = new ApiManager("user-1", "device-1", "conf-1", "remote-1", EcdsaKey.FromPem(ECDsa.Create(ECCurve.NamedCurves.nistP256).ExportECPrivateKeyPem()), "app-1", "key-1", 5);

				var joined = api.JoinConference(new EndPointInfo());

				Assert.Equal(ResultType.Failed, joined.Type);
				// The failed result carries the server's raw response body.
				Assert.Equal("{\"error\":\"invalid_grant\"}", joined.Response);
				// After the refused authentication, the conference request is still sent. Its
				// header is "Bearer" followed by nothing but whitespace, which is why it is
				// trimmed before comparing.
				Assert.Equal("Bearer", server.Request("/conferences/conf-1").Authorization.Trim()); // no access token
			}
		}
	}
}
