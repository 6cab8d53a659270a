using System;
using DeviceStandIn;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// J14: alice opens John Doe's profile from her census: its header, then each tab; carol opens it too.
	[Collection("Device")]
	public class PatientProfileJobTests
	{
		readonly string server;

		public PatientProfileJobTests(ServerFixture fixture) { server = fixture.Url; }

		[Fact]
		public void HeaderAndTabs()
		{
			using var device = LoggedIn(server);
			device.Tap("Patients");
			Shows(device, "Doe, John");
			device.Tap("Doe, John");
			Shows(device, "MRN MRN100234  DOB 03/14/1958  Room 4 West 412-A");
			TapUntil(device, "Care Team", "* West Nursing | 1 Members");
			device.Tap("Blue Team");
			Shows(device, "* Attending Physician | Alice Martin");
			device.Tap("West Nursing");
			Shows(device, "* Floor Nurse | Bob Nguyen");
			TapUntil(device, "Summary", "Full Code");
			Shows(device, "Agree with beta blocker and serial troponins; follow up in clinic in 2 weeks.");
			TapUntil(device, "expand_vitals", "Hold if heart rate below 55."); // the expanded pages, Vitals' graph cells among them
			device.Back();
			TapUntil(device, "Messages", "* Chest pain follow-up | ");
			TapUntil(device, "Digest", "* Alice Martin - ");
		}

		// A tab or expand button tapped while the page still slides a tab in does nothing (changingSection), as on a phone: the user taps it again.
		static void TapUntil(Driver device, string text, string shows)
		{
			var end = DateTime.UtcNow.AddSeconds(20);
			do
				device.Tap(text);
			while (!device.WaitFor(shows, 1000).Contains(shows) && DateTime.UtcNow < end);
			Shows(device, shows);
		}

		// Carol (patient messaging, no handoff licence) opens John Doe from her conversation about him: the header, no Summary tab.
		[Fact]
		public void HeaderWithoutHandoffLicence()
		{
			using var device = LoggedIn(server, "carol");
			device.Tap("pt. John Doe");
			device.Tap("View Conversation Details");
			device.Tap("John Doe");
			Shows(device, "MRN MRN100234  DOB 03/14/1958  Room 4 West 412-A");
			var screen = device.Settle();
			Assert.DoesNotContain("[Error]", screen);
			Assert.DoesNotContain("<Summary>", screen);
		}
	}
}
