using System;
using System.Text.RegularExpressions;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// J7, J9, J10 read a conversation (its messages are rows the Android list renderers draw); J19 takes a photo on the
	// camera page and sends it; J18 opens the photo Carol sent (seeded).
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
