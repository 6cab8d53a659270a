using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// The preferences, reached through their tab.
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

		// Carol moves SMS above Email in her second call order with the chevrons; the order stays when she comes back.
		[Fact]
		public void SecondCallOrderByChevrons()
		{
			using var device = LoggedIn(server, "carol");
			device.Tap("Preferences");
			device.Tap("Second Call Order");
			Shows(device, "* 1 | Email | <chevron_up> | <chevron_down>\n* 2 | SMS");
			device.Tap("chevron_down");
			Shows(device, "* 1 | SMS | <chevron_up> | <chevron_down>\n* 2 | Email");
			device.Back();
			device.Tap("Second Call Order");
			Shows(device, "* 1 | SMS | <chevron_up> | <chevron_down>\n* 2 | Email");
			device.Tap("chevron_down");
			Shows(device, "* 1 | Email");
			device.Settle(); // the order saved back as it was
		}

		// Alice changes her cell phone in Contact Info: the seeded office phone passes the check, and her tags and team stay.
		[Fact]
		public void ContactInfoUpdateKeepsTagsAndTeams()
		{
			using var device = LoggedIn(server);
			device.Tap("Preferences");
			device.Tap("Contact Info");
			Shows(device, "Tags:\nCardiology, ACLS\nTeams:\nCardiology");
			device.Tap("Edit");
			device.Type("Enter Cell Phone", "555-555-0101");
			device.Tap("Update");
			Shows(device, "Contact Info Updated.");
			device.Tap("OK");
			device.Back();
			device.Tap("Contact Info");
			Shows(device, "555-555-0101");
			Assert.Contains("Tags:\nCardiology, ACLS\nTeams:\nCardiology", device.Screen());
		}

		// Carol turns direct message notifications off: the server keeps it, as she sees after logging out and in again.
		[Fact]
		public void DirectMessageNotificationsSwitch()
		{
			using var device = LoggedIn(server, "carol");
			device.Tap("Preferences");
			Shows(device, "Direct Message Notifications\n(on)");
			device.Tap("Direct Message Notifications");
			Shows(device, "Direct Message Notifications\n(off)");
			device.Settle(); // the switch's save (sent in the background) has reached the server before she logs out
			device.Tap("Log out");
			Shows(device, "<Log in>");
			LogIn(device, "carol");
			Shows(device, "[Messages");
			device.Tap("Preferences");
			Shows(device, "Direct Message Notifications\n(off)");
			device.Tap("Direct Message Notifications");
			Shows(device, "Direct Message Notifications\n(on)");
			device.Settle(); // the setting saved back as it was
		}
	}
}
