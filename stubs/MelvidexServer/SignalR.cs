// Stand-in for the messaging server's classic ASP.NET SignalR 2 endpoint (/messaging/signalr), written by hand on ASP.NET Core
// (no ASP.NET SignalR 2 server runs on .NET Core): negotiate, connect/reconnect over serverSentEvents and longPolling
// (TryWebSockets: false), poll, start, send, ping, abort; the hubs ConversationHub and WebRtcHub with the methods the app invokes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelvidexServer
{
	public static class SignalR
	{
		class Connection
		{
			public string Id = Guid.NewGuid().ToString();
			/// <summary>
			/// A random key looked up in Connections; ASP.NET SignalR 2 issues a protected token
			/// bound to the connection id and the user's identity and rejects a request whose
			/// identity differs, while here any request carrying the token is accepted.
			/// </summary>
			public string Token = Guid.NewGuid().ToString("N");
			public Guid UserId;
			public readonly List<(long Id, string Payload)> Log = new List<(long, string)>();
			public long LastId;
			public TaskCompletionSource<bool> Signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			public readonly CancellationTokenSource Aborted = new CancellationTokenSource();
			public DateTime LastSeen = DateTime.UtcNow;
			public int Transports;
			public bool WebRtc;
			public bool Audio = true, Video = true;
		}

		class Call
		{
			public Guid CallerId, CalleeId;
			public string CallerConnection, CalleeConnection;
			public bool VoiceOnly;
		}

		static readonly object Gate = new object();
		static readonly Dictionary<string, Connection> Connections = new Dictionary<string, Connection>();
		static readonly List<Call> Calls = new List<Call>();
		// The conversation each user has joined (a page open), until the user quits it: the app re-creates its connection every few seconds and does not join again.
		static readonly Dictionary<Guid, Guid> Joined = new Dictionary<Guid, Guid>();
		static Timer _sweep;

		const double KeepAlive = 20, Disconnect = 30;

		/// <summary>Connection ids of the user's live connections.</summary>
		public static IEnumerable<string> ConnectionsOf(Guid userId)
		{
			lock (Gate)
			{
				return Connections.Values.Where(c => c.UserId == userId).Select(c => c.Id).ToList();
			}
		}

		/// <summary>Raises hub.method(args) on every connection of the user.</summary>
		public static void Send(Guid userId, string hub, string method, params object[] args)
		{
			lock (Gate)
			{
				foreach (var c in Connections.Values.Where(c => c.UserId == userId).ToList())
				{
					Enqueue(c, hub, method, args);
				}
			}
		}

		/// <summary>Raises hub.method(args) on every connection of each user who has the conversation joined, but the user excepted (callers hold Store.Lock).</summary>
		public static void SendJoined(Guid conversationId, Guid except, string hub, string method, params object[] args)
		{
			foreach (var u in Joined.Where(j => j.Value == conversationId && j.Key != except).Select(j => j.Key).ToList())
			{
				Send(u, hub, method, args);
			}
		}

		static void SendTo(string connectionId, string hub, string method, params object[] args)
		{
			lock (Gate)
			{
				if (connectionId != null && Connections.TryGetValue(connectionId, out var c))
				{
					Enqueue(c, hub, method, args);
				}
			}
		}

		static void Enqueue(Connection c, string hub, string method, object[] args)
		{
			var payload = new JObject { ["H"] = hub, ["M"] = method, ["A"] = new JArray(args.Select(Json.Token)) };
			c.Log.Add((++c.LastId, payload.ToString(Formatting.None)));
			if (c.Log.Count > 1000)
			{
				c.Log.RemoveRange(0, c.Log.Count - 1000);
			}
			c.Signal.TrySetResult(true);
		}

		static string Frame(Connection c, long after, out long cursor, bool init = false)
		{
			lock (Gate)
			{
				var pending = c.Log.Where(m => m.Id > after).ToList();
				cursor = pending.Count > 0 ? pending[pending.Count - 1].Id : after;
				if (pending.Count == 0 && !init)
				{
					if (c.Signal.Task.IsCompleted) c.Signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
					return null;
				}
				return "{\"C\":\"" + cursor + "\"" + (init ? ",\"S\":1" : "") + ",\"M\":[" + string.Join(",", pending.Select(m => m.Payload)) + "]}";
			}
		}

		public static void Map(WebApplication app)
		{
			_sweep = new Timer(_ => Sweep(), null, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
			app.MapMethods("/messaging/signalr/{command}", new[] { "GET", "POST" }, Handle);
		}

		/// <summary>Drops connections whose transport has been gone longer than the disconnect timeout.</summary>
		static void Sweep()
		{
			lock (Gate)
			{
				// Connections are dropped by a 10-second sweep only after Disconnect plus
				// KeepAlive (50 s) without a transport, and nothing is raised on the hubs; ASP.NET
				// SignalR 2 ends a connection after DisconnectTimeout and calls the hub's
				// OnDisconnected.
				foreach (var c in Connections.Values.Where(c => c.Transports == 0 && (DateTime.UtcNow - c.LastSeen).TotalSeconds > Disconnect + KeepAlive).ToList())
				{
					Connections.Remove(c.Id);
				}
			}
		}

		static async Task Handle(HttpContext context, string command)
		{
			var request = context.Request;
			var response = context.Response;
			if (command == "negotiate")
			{
				var user = Auth.UserOfToken(request.Query["bearer_token"]);
				if (user == null)
				{
					response.StatusCode = 401;
					return;
				}
				var c = new Connection { UserId = user.Id };
				lock (Gate)
				{
					Connections[c.Id] = c;
				}
				await Write(response, JsonConvert.SerializeObject(new
				{
					Url = "/messaging/signalr", ConnectionToken = c.Token, ConnectionId = c.Id, KeepAliveTimeout = KeepAlive, DisconnectTimeout = Disconnect,
					ConnectionTimeout = 110.0, TryWebSockets = false, ProtocolVersion = "1.5", TransportConnectTimeout = 5.0, LongPollDelay = 0.0
				}));
				return;
			}
			if (command == "ping")
			{
				await Write(response, "{\"Response\":\"pong\"}");
				return;
			}
			Connection connection;
			lock (Gate)
			{
				string token = request.Query["connectionToken"];
				connection = Connections.Values.FirstOrDefault(c => c.Token == token);
			}
			if (connection == null)
			{
				response.StatusCode = 403;
				await response.WriteAsync("Unrecognized user identity. The user identity cannot change during an active SignalR connection.");
				return;
			}
			connection.LastSeen = DateTime.UtcNow;
			string transport = request.Query["transport"];
			long.TryParse(request.Query["messageId"], out var messageId);
			switch (command)
			{
				case "connect":
				case "reconnect":
					if (transport == "serverSentEvents")
					{
						await ServerSentEvents(context, connection, command == "connect", messageId);
					}
					else if (command == "connect")
					{
						await Write(response, Frame(connection, 0, out _, init: true));
					}
					else
					{
						await Poll(context, connection, messageId);
					}
					return;
				case "poll":
					await Poll(context, connection, messageId);
					return;
				case "start":
					await Write(response, "{\"Response\":\"started\"}");
					return;
				case "send":
					var body = await new StreamReader(request.Body).ReadToEndAsync();
					Auth.ParseForm(body).TryGetValue("data", out var data);
					await Write(response, Invoke(connection, data));
					return;
				case "abort":
					lock (Gate)
					{
						Connections.Remove(connection.Id);
					}
					connection.Aborted.Cancel();
					return;
				default:
					response.StatusCode = 400;
					return;
			}
		}

		static Task Write(HttpResponse response, string json)
		{
			response.ContentType = "application/json; charset=UTF-8";
			return response.WriteAsync(json);
		}

		static async Task ServerSentEvents(HttpContext context, Connection c, bool connect, long cursor)
		{
			var response = context.Response;
			response.ContentType = "text/event-stream";
			response.Headers.CacheControl = "no-cache";
			using var stop = CancellationTokenSource.CreateLinkedTokenSource(c.Aborted.Token, context.RequestAborted);
			lock (Gate) c.Transports++;
			try
			{
				await response.WriteAsync("data: initialized\n\n", stop.Token);
				if (connect)
				{
					await response.WriteAsync("data: " + Frame(c, 0, out cursor, init: true) + "\n\n", stop.Token);
				}
				else
				{
					await response.WriteAsync("data: {}\n\n", stop.Token);
				}
				await response.Body.FlushAsync(stop.Token);
				while (!stop.IsCancellationRequested)
				{
					var frame = Frame(c, cursor, out cursor);
					if (frame == null)
					{
						Task signal;
						lock (Gate) signal = c.Signal.Task;
						var woke = await Task.WhenAny(signal, Task.Delay(TimeSpan.FromSeconds(KeepAlive / 4), stop.Token));
						if (woke != signal)
						{
							await response.WriteAsync("data: {}\n\n", stop.Token);
							await response.Body.FlushAsync(stop.Token);
						}
						continue;
					}
					await response.WriteAsync("data: " + frame + "\n\n", stop.Token);
					await response.Body.FlushAsync(stop.Token);
					c.LastSeen = DateTime.UtcNow;
				}
			}
			catch (OperationCanceledException)
			{
			}
			finally
			{
				lock (Gate) c.Transports--;
				c.LastSeen = DateTime.UtcNow;
			}
		}

		static async Task Poll(HttpContext context, Connection c, long cursor)
		{
			using var stop = CancellationTokenSource.CreateLinkedTokenSource(c.Aborted.Token, context.RequestAborted);
			lock (Gate) c.Transports++;
			try
			{
				// A poll is held open for at most KeepAlive (20 s), unlike ASP.NET SignalR 2,
				// which holds a long poll for up to its ConnectionTimeout.
				var deadline = DateTime.UtcNow.AddSeconds(KeepAlive);
				string frame;
				while ((frame = Frame(c, cursor, out _)) == null && DateTime.UtcNow < deadline && !stop.IsCancellationRequested)
				{
					Task signal;
					lock (Gate) signal = c.Signal.Task;
					try
					{
						await Task.WhenAny(signal, Task.Delay(TimeSpan.FromMilliseconds(Math.Max(1, (deadline - DateTime.UtcNow).TotalMilliseconds)), stop.Token));
					}
					catch (OperationCanceledException)
					{
					}
				}
				if (!context.RequestAborted.IsCancellationRequested)
				{
					await Write(context.Response, frame ?? "{\"C\":\"" + cursor + "\",\"M\":[]}");
				}
			}
			finally
			{
				lock (Gate) c.Transports--;
				c.LastSeen = DateTime.UtcNow;
			}
		}

		/// <summary>A hub invocation {"H","M","A","I"}: runs the hub method, answers {"I"} or {"I","E"}.</summary>
		static string Invoke(Connection c, string data)
		{
			var invocation = JObject.Parse(data ?? "{}");
			var id = (string)invocation["I"];
			var hub = ((string)invocation["H"] ?? "").ToLowerInvariant();
			var method = ((string)invocation["M"] ?? "").ToLowerInvariant();
			var args = (JArray)invocation["A"] ?? new JArray();
			try
			{
				lock (Store.Lock)
				{
					var me = Program.Store.User(c.UserId);
					if (hub == "conversationhub") ConversationHub(c, me, method, args);
					else if (hub == "webrtchub") WebRtcHub(c, me, method, args);
					else throw new InvalidOperationException($"'{invocation["H"]}' Hub could not be resolved.");
				}
				return new JObject { ["I"] = id }.ToString(Formatting.None);
			}
			catch (Exception e)
			{
				// Always returns the exception's message, unlike ASP.NET SignalR 2, which without
				// detailed errors turns an exception other than a HubException into a generic
				// message about the hub method.
				return new JObject { ["I"] = id, ["E"] = e.Message }.ToString(Formatting.None);
			}
		}

		static void ConversationHub(Connection c, User me, string method, JArray args)
		{
			var store = Program.Store;
			var conversation = args.Count > 0 && Guid.TryParse((string)args[0], out var conversationId) ? store.Conversation(conversationId) : null;
			if (conversation == null || !Store.MayRead(conversation, me))
			{
				throw new InvalidOperationException($"Unknown conversation '{(args.Count > 0 ? args[0] : "")}'.");
			}
			switch (method)
			{
				case "join":
					Joined[me.Id] = conversation.Id;
					break;
				case "quit":
					if (Joined.GetValueOrDefault(me.Id) == conversation.Id) Joined.Remove(me.Id);
					break;
				case "startedtyping":
				case "stoppedtyping":
					SendJoined(conversation.Id, me.Id, "ConversationHub", method == "startedtyping" ? "userTyping" : "userStoppedTyping", me.Id.ToString());
					break;
				case "confirmreceipt":
					var item = conversation.Items.FirstOrDefault(i => i.Id == Guid.Parse((string)args[1]));
					if (item == null)
					{
						throw new InvalidOperationException($"Unknown message '{args[1]}'.");
					}
					if (item.SenderId != me.Id && !item.ReceivedBy.ContainsKey(me.Id))
					{
						item.ReceivedBy[me.Id] = DateTime.UtcNow;
						var receipt = new { MessageId = item.Id, UserId = me.Id, Timestamp = item.ReceivedBy[me.Id], UserName = me.Name };
						foreach (var p in conversation.Participants.Where(p => p != me.Id))
						{
							Send(p, "ConversationHub", "messageReceived", receipt);
						}
					}
					break;
				default:
					throw new InvalidOperationException($"'{method}' method could not be resolved.");
			}
		}

		static object InCall(User u, string connectionId, bool audio, bool video) =>
			new { Id = u.Id, Connection = connectionId, Name = u.Name, AudioEnabled = audio, VideoEnabled = video };

		static void WebRtcHub(Connection c, User me, string method, JArray args)
		{
			var store = Program.Store;
			lock (Gate)
			{
				var call = Calls.FirstOrDefault(x => x.CallerConnection == c.Id || x.CalleeConnection == c.Id);
				switch (method)
				{
					case "join":
						c.WebRtc = true;
						// The app re-creates its connection every few seconds: a call goes on with the user's latest connection.
						foreach (var x in Calls)
						{
							if (x.CallerId == me.Id && x.CallerConnection != c.Id && !Connections.ContainsKey(x.CallerConnection)) x.CallerConnection = c.Id;
							if (x.CalleeId == me.Id && x.CalleeConnection != null && x.CalleeConnection != c.Id && !Connections.ContainsKey(x.CalleeConnection)) x.CalleeConnection = c.Id;
						}
						break;
					case "calluser":
						var callee = store.User(Guid.Parse((string)args[0]));
						var voiceOnly = args.Count > 1 && (bool)args[1];
						if (callee == null)
						{
							throw new InvalidOperationException("Unknown user.");
						}
						var calleeConnections = Connections.Values.Where(x => x.UserId == callee.Id && x.WebRtc).ToList();
						if (calleeConnections.Count == 0)
						{
							Enqueue(c, "WebRtcHub", "callDeclined", new object[] { "", $"{callee.Name} is offline.", 2 });
						}
						else if (Calls.Any(x => x.CalleeId == callee.Id || x.CallerId == callee.Id))
						{
							Enqueue(c, "WebRtcHub", "callDeclined", new object[] { "", $"{callee.Name} is in another call.", 0 });
						}
						else
						{
							Calls.RemoveAll(x => x.CallerConnection == c.Id);
							Calls.Add(new Call { CallerId = me.Id, CallerConnection = c.Id, CalleeId = callee.Id, VoiceOnly = voiceOnly });
							c.Audio = true;
							c.Video = !voiceOnly;
							foreach (var x in calleeConnections)
							{
								Enqueue(x, "WebRtcHub", "incomingCall", new[] { InCall(me, c.Id, true, !voiceOnly) });
							}
						}
						break;
					case "answercall":
						var accept = (bool)args[0];
						var callerId = Guid.Parse((string)args[1]);
						var pending = Calls.FirstOrDefault(x => x.CalleeId == me.Id && x.CallerId == callerId && x.CalleeConnection == null);
						if (pending == null)
						{
							throw new InvalidOperationException("There is no call to answer.");
						}
						if (accept)
						{
							pending.CalleeConnection = c.Id;
							c.Audio = true;
							c.Video = !pending.VoiceOnly;
							Enqueue(Connections.GetValueOrDefault(pending.CallerConnection) ?? c, "WebRtcHub", "callAccepted", new[] { InCall(me, c.Id, true, !pending.VoiceOnly) });
						}
						else
						{
							Calls.Remove(pending);
							SendTo(pending.CallerConnection, "WebRtcHub", "callDeclined", c.Id, $"{me.Name} declined the call.", 1);
						}
						// The callee's other devices stop ringing.
						foreach (var x in Connections.Values.Where(x => x.UserId == me.Id && x.Id != c.Id && x.WebRtc))
						{
							Enqueue(x, "WebRtcHub", "callEnded", new object[] { pending.CallerConnection, accept ? "Answered on another device." : $"{me.Name} declined the call.", 3 });
						}
						break;
					case "hangup":
						call ??= Calls.FirstOrDefault(x => x.CalleeId == me.Id && x.CalleeConnection == null);
						if (call != null)
						{
							Calls.Remove(call);
							if (call.CallerConnection == c.Id && call.CalleeConnection == null)
							{
								foreach (var x in Connections.Values.Where(x => x.UserId == call.CalleeId && x.WebRtc))
								{
									Enqueue(x, "WebRtcHub", "callEnded", new object[] { c.Id, $"{me.Name} ended the call.", 3 });
								}
							}
							else
							{
								var other = call.CallerConnection == c.Id ? call.CalleeConnection : call.CallerConnection;
								SendTo(other, "WebRtcHub", "callEnded", c.Id, $"{me.Name} ended the call.", 3);
							}
						}
						break;
					case "setconfiguration":
						c.Audio = (bool)args[0];
						c.Video = (bool)args[1];
						if (call != null)
						{
							SendTo(call.CallerConnection == c.Id ? call.CalleeConnection : call.CallerConnection, "WebRtcHub", "participantConfigurationChanged", InCall(me, c.Id, c.Audio, c.Video));
						}
						break;
					case "sendsignal":
						var target = (string)args[1];
						if (!Connections.ContainsKey(target ?? "") && call != null)
						{
							target = call.CallerConnection == c.Id ? call.CalleeConnection : call.CallerConnection;
						}
						if (!Connections.ContainsKey(target ?? ""))
						{
							throw new InvalidOperationException("The peer is gone.");
						}
						SendTo(target, "WebRtcHub", "receiveSignal", c.Id, (string)args[0]);
						break;
					default:
						throw new InvalidOperationException($"'{method}' method could not be resolved.");
				}
			}
		}
	}
}
