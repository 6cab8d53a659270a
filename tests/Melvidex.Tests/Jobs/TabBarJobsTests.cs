using System.Text.RegularExpressions;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// The bottom tab bar under the navigation page, from the app's start.
	[Collection("Device")]
	public class TabBarJobsTests
	{
		readonly string server;

		public TabBarJobsTests(ServerFixture fixture) { server = fixture.Url; }

		// Alice (patient messaging) goes through her four tabs; the Messages tab shows her unread count. Her own server
		// (the seed as it starts) keeps her unread messages from the other jobs' reading.
		[Fact]
		public void AliceTapsEachOfHerFourTabs()
		{
			using var own = new ServerFixture();
			using var device = LoggedIn(own.Url);
			Assert.Matches(@"\[Messages \(\d+\)\] \| Directory \| Patients \| Preferences", device.Settle());
			device.Tap("Directory");
			Shows(device, "[Directory]");
			Shows(device, "Carol Singh");
			device.Tap("Patients");
			Shows(device, "== Patient Census ==");
			device.Tap("Preferences");
			Shows(device, "<Log out>");
			device.Tap("Messages");
			Shows(device, "B. Nguyen");
			Assert.Matches(@"\[Messages \(\d+\)\] \| Directory", device.Settle());
		}

		[Fact]
		public void BobHasOnlyMessagesAndPreferences()
		{
			using var device = LoggedIn(server, "bob");
			Assert.Matches(new Regex(@"^\[Messages( \(\d+\))?\] \| Preferences$", RegexOptions.Multiline), device.Settle());
		}

		[Fact]
		public void HiddenInAConversationAndBackOnBack()
		{
			using var device = LoggedIn(server);
			Shows(device, "B. Nguyen");
			device.Tap("B. Nguyen");
			Shows(device, "== Bob Nguyen ==");
			Assert.DoesNotContain("| Preferences", device.Settle());
			device.Back();
			Shows(device, "| Directory | Patients | Preferences");
		}
	}
}
