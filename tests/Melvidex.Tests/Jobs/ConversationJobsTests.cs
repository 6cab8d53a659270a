using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// Reading a conversation (its messages are rows the Android list renderers draw); taking a photo on the
	// camera page and sending it; opening the photo Carol sent (seeded).
	[Collection("Device")]
	public class ConversationJobsTests
	{
		readonly string server;

		public ConversationJobsTests(ServerFixture fixture) { server = fixture.Url; }

		[Fact]
		public void ReadPatientConversation()
		{
			using var device = LoggedIn(server);
			device.Tap("pt. John Doe");
			Shows(device, "== Chest pain follow-up ==");
			Shows(device, "* Carol Singh started the conversation");
			Shows(device, " | BP 150/95 this morning, please review.");
		}

		[Fact]
		public void ReadDirectConversation()
		{
			using var device = LoggedIn(server);
			device.Tap("B. Nguyen");
			Shows(device, "== Bob Nguyen ==");
			Shows(device, "* Bob Nguyen, RN - ");
			Shows(device, " | Thanks! Room 412 at 3.");
		}

		[Fact]
		public void ReadMessageAnyoneConversation()
		{
			using var device = LoggedIn(server);
			device.Tap("Jane Roe");
			Shows(device, "== Discharge planning ==");
			Shows(device, "* Carol Singh - ");
			Shows(device, " | I will take it.");
		}

		// Live: alice has "Chest pain follow-up" open while carol, on her own phone, types in and adds Bob to "Discharge planning",
		// which alice is also in: none of it shows on alice's page; what carol does in the conversation they share does, an On It as
		// its message and then its event.
		[Fact]
		public void LiveEventsAndTypingReachOnlyTheOpenConversation()
		{
			const string shared = "c0000000-0000-4000-8000-000000000001", other = "c0000000-0000-4000-8000-000000000003";
			using var carol = new Phone(server, "carol");
			using var device = LoggedIn(server);
			device.Tap("pt. John Doe");
			Shows(device, "== Chest pain follow-up ==");
			// The page joins its conversation once it has loaded; carol's typing shows when it has.
			Again(device, () => carol.Hub("startedTyping", shared), "Carol Singh is typing");
			carol.Hub("stoppedTyping", shared);
			Assert.DoesNotContain("is typing", device.Settle());
			carol.Hub("startedTyping", other);
			carol.Send(HttpMethod.Post, $"conversation/{other}/participant", "{\"staffId\":\"S1002\"}");
			carol.Send(HttpMethod.Post, $"conversation/{shared}/participant", "{\"staffId\":\"S1002\"}");
			Shows(device, "* Bob Nguyen was added by Carol Singh");
			var screen = device.Settle(1000);
			Assert.DoesNotContain("is typing", screen);
			Assert.Single(Regex.Matches(screen, "Bob Nguyen was added"));
			carol.Send(HttpMethod.Post, $"conversation/{shared}/OnIt", "{\"message\":\"On my way up\"}");
			Shows(device, "* Carol Singh: On my way up");
			Shows(device, " | On my way up");
			Assert.Contains(" | On my way up\n* Carol Singh: On my way up", device.Settle());
			carol.Hub("stoppedTyping", other);
			carol.Send(HttpMethod.Delete, $"conversation/{other}/participant/S1002");
			carol.Send(HttpMethod.Delete, $"conversation/{shared}/participant/S1002");
		}

		// A second user's phone, as her app calls the server: the messaging API and the ConversationHub (one app runs per process).
		sealed class Phone : IDisposable
		{
			readonly HttpClient http = new HttpClient();
			readonly string server, connection;

			public Phone(string server, string user)
			{
				this.server = server;
				var login = http.PostAsync(server + "auth/api/login", new StringContent($"grant_type=password&username={user}&password={user}123")).Result;
				var token = (string)JObject.Parse(login.Content.ReadAsStringAsync().Result)["access_token"];
				http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
				connection = (string)JObject.Parse(http.GetStringAsync(server + "messaging/signalr/negotiate?bearer_token=" + Uri.EscapeDataString(token)).Result)["ConnectionToken"];
			}

			public void Hub(string method, string conversationId)
			{
				var data = new JObject { ["H"] = "ConversationHub", ["M"] = method, ["A"] = new JArray(conversationId), ["I"] = "0" }.ToString();
				var answer = Send(HttpMethod.Post, "../signalr/send?transport=serverSentEvents&connectionToken=" + Uri.EscapeDataString(connection), "data=" + Uri.EscapeDataString(data));
				Assert.Null(JObject.Parse(answer)["E"]);
			}

			public string Send(HttpMethod method, string path, string body = null)
			{
				var response = http.Send(new HttpRequestMessage(method, new Uri(new Uri(server + "messaging/api/"), path)) { Content = body == null ? null : new StringContent(body) });
				Assert.True(response.IsSuccessStatusCode, path + ": " + response.StatusCode);
				return response.Content.ReadAsStringAsync().Result;
			}

			public void Dispose() => http.Dispose();
		}

		[Fact]
		public void TakePhoto()
		{
			using var device = LoggedIn(server);
			device.Tap("pt. John Doe");
			Shows(device, "<msg_box_camera>");
			device.Tap("msg_box_camera");
			Shows(device, "<ic_take_picture>");
			device.Tap("take");
			Shows(device, "<Retake>");
			device.Tap("Retake");
			Assert.DoesNotContain("<Use Photo>", device.Settle());
			device.Tap("take");
			Shows(device, "<Use Photo>");
			device.Tap("Use Photo");
			var sent = new Regex(@"\* Alice Martin, MD, Attending Physician - [^\n]* \| \[photo\]");
			var screen = device.WaitFor("== Chest pain follow-up ==");
			for (var end = DateTime.UtcNow.AddSeconds(20); !sent.IsMatch(screen) && DateTime.UtcNow < end; )
				screen = device.Settle();
			Assert.Matches(sent, screen);
		}

		[Fact]
		public void OpenPhoto()
		{
			using var device = LoggedIn(server);
			device.Tap("pt. John Doe");
			Shows(device, "* Carol Singh, MD, Hospitalist - ");
			device.Tap("[photo]");
			Shows(device, "== Media ==");
			Shows(device, "[web] " + server);
			Shows(device, "/api/conversation/c0000000-0000-4000-8000-000000000001/media/");
		}
	}
}
