// Stand-in for the Melvidex backend, which can't be had here: the licensing server (/licensing/), the authentication server
// (/auth/), the messaging server with its classic ASP.NET SignalR 2 hubs (/messaging/), handoff (/handoff/), mass notification
// (/massnotification/), the internet check (/generate_204) and callstats.io (/callstats/). State is in memory, seeded from
// seed.json; every answer is computed from that state and what the app sent.
// Start: dotnet run --project stubs/MelvidexServer -- --urls http://127.0.0.1:5080 [--seed other-seed.json]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace MelvidexServer
{
	public static class Program
	{
		static readonly System.Threading.AsyncLocal<Store> served = new System.Threading.AsyncLocal<Store>();
		static Store last;

		/// <summary>The state of the server answering the request (a test may run a server of its own beside the shared one); else the last one built.</summary>
		public static Store Store { get => served.Value ?? last; private set => last = value; }

		public static void Main(string[] args) => Build(args).Run();

		/// <summary>The configured server (tests start it on a free port: Build(new[] { "--urls", "http://127.0.0.1:0" }).StartAsync()).</summary>
		public static WebApplication Build(string[] args)
		{
			var builder = WebApplication.CreateBuilder(args);
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			var seed = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
			var store = Store = MelvidexServer.Store.Load(seed);
			var app = builder.Build();
			app.Use(async (context, next) =>
			{
				served.Value = store;
				await next();
			});

			// The app joins "{messaging url}/api/..." and so sends "//api/": collapse repeated slashes.
			app.Use(async (context, next) =>
			{
				var path = context.Request.Path.Value ?? "";
				while (path.Contains("//"))
				{
					path = path.Replace("//", "/");
				}
				context.Request.Path = path;
				await next();
			});
			app.UseRouting();
			// A $filter the stand-in can't read, or a body it can't parse, is the client's error.
			app.Use(async (context, next) =>
			{
				try
				{
					await next();
				}
				catch (Exception e) when (!context.Response.HasStarted && (e is FormatException || e is Newtonsoft.Json.JsonException || e is ArgumentOutOfRangeException))
				{
					context.Response.StatusCode = 400;
					await context.Response.WriteAsync("{\"message\":" + Newtonsoft.Json.JsonConvert.ToString(e.Message) + "}");
				}
			});
			app.Use(async (context, next) =>
			{
				if (Auth.NeedsBearer(context.Request.Path) && Auth.Me(context) == null)
				{
					context.Response.StatusCode = 401;
					await context.Response.WriteAsync("{\"message\":\"Authorization has been denied for this request.\"}");
					return;
				}
				await next();
			});

			app.MapGet("/generate_204", () => Results.StatusCode(204));
			app.MapGet("/licensing/api/Customer/ShortCode/{code}", (HttpRequest request, string code) =>
			{
				lock (Store.Lock)
				{
					var org = Store.Organisation;
					if (!string.Equals(org.ShortCode, code, StringComparison.OrdinalIgnoreCase))
					{
						return Results.NotFound();
					}
					return Json.Ok(new { org.Id, org.Name, AuthenticationUrl = Auth.Prefix(request, "auth"), org.ShortCode });
				}
			});
			app.MapGet("/auth/api/status", () => Json.Ok(new { Status = "OK" }));
			app.MapPost("/auth/api/login", Auth.Login);

			Messaging.Map(app);
			Handoff.Map(app);
			SignalR.Map(app);
			CallStats.Map(app);
			return app;
		}
	}

	public static class Auth
	{
		public static string Prefix(HttpRequest request, string service) => $"{request.Scheme}://{request.Host}/{service}/";

		// A token is "kind.user.expiry.signature", signed with the organisation's key: the server verifies it after a restart too.
		static string NewToken(string kind, Guid userId, DateTime expires)
		{
			var body = $"{kind}.{userId:N}.{expires.Ticks}";
			return body + "." + Sign(body);
		}

		static string Sign(string body) =>
			System.Buffers.Text.Base64Url.EncodeToString(HMACSHA256.HashData(System.Text.Encoding.UTF8.GetBytes(Program.Store.Organisation.TokenKey), System.Text.Encoding.UTF8.GetBytes(body)));

		/// <summary>The user a token of this kind was given to, while it has not expired; else null.</summary>
		static User Holder(string token, string kind)
		{
			var parts = (token ?? "").Split('.');
			if (parts.Length != 4 || parts[0] != kind || !Guid.TryParse(parts[1], out var userId) || !long.TryParse(parts[2], out var ticks) || ticks < DateTime.UtcNow.Ticks
				|| !CryptographicOperations.FixedTimeEquals(System.Text.Encoding.UTF8.GetBytes(Sign(string.Join(".", parts, 0, 3))), System.Text.Encoding.UTF8.GetBytes(parts[3])))
			{
				return null;
			}
			return Program.Store.User(userId);
		}

		/// <summary>POST api/login: the form body (sent as text/plain) with grant_type password or refresh_token.</summary>
		public static async System.Threading.Tasks.Task<IResult> Login(HttpRequest request)
		{
			var body = await new StreamReader(request.Body).ReadToEndAsync();
			var form = ParseForm(body);
			form.TryGetValue("grant_type", out var grantType);
			lock (Store.Lock)
			{
				var store = Program.Store;
				User user = null;
				if (grantType == "password")
				{
					form.TryGetValue("username", out var userName);
					form.TryGetValue("password", out var password);
					user = store.Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase) && u.Password == password);
				}
				else if (grantType == "refresh_token" && form.TryGetValue("refresh_token", out var refresh))
				{
					user = Holder(refresh, "refresh");
				}
				if (user == null || user.Disabled)
				{
					return Json.Ok(new { error = "invalid_grant", error_description = grantType == "password" ? "The user name or password is incorrect." : "The refresh token is invalid." }, 400);
				}
				var org = store.Organisation;
				var lifetime = org.AccessTokenSeconds > 0 ? org.AccessTokenSeconds : 3600;
				var access = NewToken("access", user.Id, DateTime.UtcNow.AddSeconds(lifetime));
				var refreshToken = NewToken("refresh", user.Id, DateTime.UtcNow.AddDays(14));
				return Json.Ok(new
				{
					access_token = access, token_type = "bearer", expires_in = lifetime.ToString(), refresh_token = refreshToken,
					PinRequirement = org.PinRequirement, UserId = user.Id,
					MessagingUrl = Prefix(request, "messaging"), HandoffUrl = Prefix(request, "handoff"), MassNotificationUrl = Prefix(request, "massnotification"),
					org.MessagingApiVersion, org.ForceMessagingApiVersion, org.HandoffApiVersion, org.ForceHandoffApiVersion,
					CurrentTimeZone = org.TimeZone, DefaultMessagePriority = "FYI", CDNUrl = Prefix(request, "messaging"),
					MaxAllowedRecipient = 25, org.AndroidVersion, org.AndroidDownloadUrl, org.IOSVersion, org.IOSDownloadUrl
				});
			}
		}

		public static Dictionary<string, string> ParseForm(string body)
		{
			var form = new Dictionary<string, string>();
			foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				var i = pair.IndexOf('=');
				var key = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
				form[key] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
			}
			return form;
		}

		/// <summary>The user whose access token the request carries (Authorization: Bearer, or bearer_token= in the query), or null.</summary>
		public static User Me(HttpContext context)
		{
			if (context.Items.TryGetValue("user", out var known))
			{
				return (User)known;
			}
			string token = context.Request.Query["bearer_token"];
			var header = context.Request.Headers.Authorization.ToString();
			if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
			{
				token = header.Substring(7).Trim();
			}
			var user = UserOfToken(token);
			context.Items["user"] = user;
			return user;
		}

		public static User UserOfToken(string token)
		{
			lock (Store.Lock)
			{
				var user = Holder(token, "access");
				if (user == null || user.Disabled)
				{
					return null;
				}
				user.LastSeen = DateTime.UtcNow;
				return user;
			}
		}

		/// <summary>Messaging, handoff and mass notification calls need a token; the images fetched without one, and SignalR (checked on negotiate), don't.</summary>
		public static bool NeedsBearer(PathString path)
		{
			var p = path.Value ?? "";
			if (!(p.StartsWith("/messaging/") || p.StartsWith("/handoff/") || p.StartsWith("/massnotification/")))
			{
				return false;
			}
			return !(p.StartsWith("/messaging/signalr/") || p == "/messaging/api/logo" || p == "/messaging/api/wizard/tos" || p == "/messaging/api/status"
				|| (p.StartsWith("/messaging/api/user/") && p.EndsWith("/avatar")) || p.EndsWith("/circle") || p.EndsWith("/chart"));
		}
	}
}
