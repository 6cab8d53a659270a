// Stand-in for callstats.io (auth.callstats.io, events.callstats.io, stats.callstats.io), served at /callstats/{host}/{path}:
// the JWT authentication (an ES256 token checked against the public key of the seed's callStats.keys), then user join
// (answering a ucID), alive, left, fabric, ssrcmap and stats events, recorded per conference until its fabric is over.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelvidexServer
{
	public static class CallStats
	{
		/// <summary>
		/// The key is made fresh in each process, so an access token from an earlier run fails with
		/// 401 and must be fetched again, unlike the real service, where a token holds until its
		/// expiry.
		/// </summary>
		static readonly byte[] Secret = RandomNumberGenerator.GetBytes(32);
		static readonly object Gate = new object();
		/// <summary>Events received, per "appId/confId/ucID".</summary>
		public static readonly Dictionary<string, List<JObject>> Conferences = new Dictionary<string, List<JObject>>();

		public static void Map(WebApplication app)
		{
			app.MapPost("/callstats/{host}/{**path}", async (HttpContext context, string host, string path) =>
			{
				var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
				if (host == "auth.callstats.io" && path == "authenticate")
				{
					return Authenticate(body);
				}
				if (host != "events.callstats.io" && host != "stats.callstats.io")
				{
					return Results.NotFound();
				}
				var claims = Bearer(context.Request.Headers.Authorization.ToString());
				if (claims == null)
				{
					return Results.Json(new { status = "error", msg = "Invalid or expired access token" }, statusCode: 401);
				}
				var join = Regex.Match(path, "^v1/apps/([^/]+)/conferences/([^/]+)$");
				var evt = Regex.Match(path, "^v1/apps/([^/]+)/conferences/([^/]+)/([^/]+)/(events/.+|stats)$");
				var appId = join.Success ? join.Groups[1].Value : evt.Groups[1].Value;
				if ((!join.Success && !evt.Success) || appId != (string)claims["appID"])
				{
					return Results.NotFound();
				}
				var json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
				lock (Gate)
				{
					if (join.Success)
					{
						var ucId = Guid.NewGuid().ToString("N");
						Conferences[$"{appId}/{join.Groups[2].Value}/{ucId}"] = new List<JObject> { new JObject { ["event"] = "userJoined", ["body"] = json } };
						return Results.Json(new { status = "success", ucID = ucId });
					}
					var key = $"{appId}/{evt.Groups[2].Value}/{evt.Groups[3].Value}";
					if (!Conferences.TryGetValue(key, out var events) || Ended(events))
					{
						return Results.Json(new { status = "error", msg = "Unknown ucID" }, statusCode: 404);
					}
					if (host == "stats.callstats.io" != (evt.Groups[4].Value == "stats"))
					{
						return Results.NotFound();
					}
					events.Add(new JObject { ["event"] = evt.Groups[4].Value, ["body"] = json });
					Console.WriteLine($"[callstats] {key} {evt.Groups[4].Value}");
					return Results.Json(new { status = "success" });
				}
			});
		}

		/// <summary>A ucID is kept until its fabric is over: terminated, and its connection state changed to closed or failed (the client reports the
		/// two in either order, after user/left).</summary>
		static bool Ended(List<JObject> events) =>
			events.Any(e => (string)e["event"] == "events/fabric/terminated")
			&& events.Any(e => (string)e["event"] == "events/fabric/statechange" && (string)e["body"]["changedState"] == "connectionState"
				&& ((string)e["body"]["newState"] == "closed" || (string)e["body"]["newState"] == "failed"));

		/// <summary>grant_type=authorization_code&amp;code=&lt;ES256 JWT&gt;&amp;client_id=&lt;userID&gt;@&lt;appID&gt;.</summary>
		static IResult Authenticate(string body)
		{
			var form = Auth.ParseForm(body);
			form.TryGetValue("code", out var code);
			form.TryGetValue("client_id", out var clientId);
			if (!form.TryGetValue("grant_type", out var grant) || grant != "authorization_code" || code == null)
			{
				return Results.Json(new { error = "invalid_request" }, statusCode: 400);
			}
			var parts = code.Split('.');
			JObject header, claims;
			try
			{
				header = JObject.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[0])));
				claims = JObject.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[1])));
			}
			catch (Exception)
			{
				return Results.Json(new { error = "invalid_grant", error_description = "Malformed token" }, statusCode: 400);
			}
			var settings = Program.Store.CallStats;
			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			if ((string)header["alg"] != "ES256" || (string)claims["appID"] != settings.AppId
				|| !settings.PublicKeys.TryGetValue((string)claims["keyID"] ?? "", out var pem)
				|| clientId != $"{claims["userID"]}@{claims["appID"]}"
				|| (long?)claims["exp"] < now || (long?)claims["nbf"] > now + 60)
			{
				return Results.Json(new { error = "invalid_grant", error_description = "Unknown application, key or user, or expired token" }, statusCode: 400);
			}
			using (var key = ECDsa.Create())
			{
				key.ImportFromPem(pem);
				if (!key.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url.DecodeFromChars(parts[2]), HashAlgorithmName.SHA256, DSASignatureFormat.IeeeP1363FixedFieldConcatenation))
				{
					return Results.Json(new { error = "invalid_grant", error_description = "Bad signature" }, statusCode: 400);
				}
			}
			const int lifetime = 3600;
			var access = new JObject { ["userID"] = claims["userID"], ["appID"] = claims["appID"], ["exp"] = now + lifetime, ["iat"] = now };
			var signed = Base64Url.EncodeToString(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + Base64Url.EncodeToString(Encoding.UTF8.GetBytes(access.ToString(Formatting.None)));
			signed += "." + Base64Url.EncodeToString(HMACSHA256.HashData(Secret, Encoding.ASCII.GetBytes(signed)));
			return Results.Json(new { access_token = signed, token_type = "Bearer", expires_in = lifetime });
		}

		/// <summary>The claims of an access token this stand-in issued and that has not expired, or null.</summary>
		static JObject Bearer(string header)
		{
			if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			var parts = header.Substring(7).Trim().Split('.');
			if (parts.Length != 3 || Base64Url.EncodeToString(HMACSHA256.HashData(Secret, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]))) != parts[2])
			{
				return null;
			}
			var claims = JObject.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[1])));
			return (long)claims["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? claims : null;
		}
	}
}
