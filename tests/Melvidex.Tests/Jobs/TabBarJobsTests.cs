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

		// Alice (patient messaging) goes through her four tabs; the Messages tab shows her unread count.
		[Fact]
		public void AliceTapsEachOfHerFourTabs()
		{
			using var device = LoggedIn(server);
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

		// Bob (direct messaging only) has two tabs; they leave in a conversation and come back on back.
		[Fact]
		public void BobsTwoTabsHideInAConversation()
		{
			using var device = LoggedIn(server, "bob");
			Shows(device, "A. Martin");
			var bar = new Regex(@"^\[Messages( \(\d+\))?\] \| Preferences$", RegexOptions.Multiline);
			Assert.Matches(bar, device.Settle());
			device.Tap("A. Martin");
			Shows(device, "== Alice Martin ==");
			Assert.DoesNotContain("| Preferences", device.Settle());
			device.Back();
			Shows(device, "| Preferences");
			Assert.Matches(bar, device.Screen());
		}
	}
}
