using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// Alice opens John Doe's profile from her census: its header, then each tab; carol opens it too.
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
			Again(device, () => device.Tap("Care Team"), "* West Nursing | 1 Members");
			device.Tap("Blue Team");
			Shows(device, "* Attending Physician | Alice Martin");
			device.Tap("West Nursing");
			Shows(device, "* Floor Nurse | Bob Nguyen");
			Again(device, () => device.Tap("Summary"), "Full Code");
			Shows(device, "Agree with beta blocker and serial troponins; follow up in clinic in 2 weeks.");
			Again(device, () => device.Tap("expand_vitals"), "Hold if heart rate below 55."); // the expanded pages, Vitals' graph cells among them
			device.Back();
			Again(device, () => device.Tap("Messages"), "* Chest pain follow-up | ");
			Again(device, () => device.Tap("Digest"), "* Alice Martin - ");
			device.Tap("[photo]"); // the digest's media message opens each time it is tapped
			Shows(device, "== Media ==");
			device.Back();
			Shows(device, "* Alice Martin - ");
			Again(device, () => device.Tap("[photo]"), "== Media ==");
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
