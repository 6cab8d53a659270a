using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// J17: the preferences, reached through their tab.
	[Collection("Device")]
	public class PreferencesJobsTests
	{
		readonly string server;

		public PreferencesJobsTests(ServerFixture fixture) { server = fixture.Url; }

		// Do not disturb on, then off: the tab bar shows the DND mark meanwhile. As carol, whose DND no other job reads.
		[Fact]
		public void DoNotDisturbOnAndOff()
		{
			using var device = LoggedIn(server, "carol");
			device.Tap("Preferences");
			Shows(device, "Direct Message Notifications");
			Assert.DoesNotContain("Do Not Disturb is on", device.Screen());
			device.Tap("Do Not Disturb");
			Shows(device, "== Do Not Disturb Settings ==");
			device.Tap("On");
			Shows(device, "I will turn it off manually");
			device.Tap("Save");
			Shows(device, "Do Not Disturb is on\nMessages");
			device.Tap("Messages");
			Shows(device, "Do Not Disturb is on\n[Messages");
			device.Tap("Preferences");
			Shows(device, "Direct Message Notifications");
			device.Tap("Do Not Disturb");
			Shows(device, "== Do Not Disturb Settings ==");
			device.Tap("Off");
			device.Tap("Save");
			Shows(device, "Direct Message Notifications");
			Assert.DoesNotContain("Do Not Disturb is on", device.Settle());
		}
	}
}
