using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// J14: alice opens John Doe's profile from her census: its header, then each tab.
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
			device.Tap("Care Team");
			Shows(device, "* West Nursing | 1 Members");
			device.Tap("Blue Team");
			Shows(device, "* Attending Physician | Alice Martin");
			device.Tap("West Nursing");
			Shows(device, "* Floor Nurse | Bob Nguyen");
			device.Tap("Summary");
			Shows(device, "Full Code");
			Shows(device, "Agree with beta blocker and serial troponins; follow up in clinic in 2 weeks.");
			device.Tap("Messages");
			Shows(device, "* Chest pain follow-up | ");
			device.Tap("Digest");
			Shows(device, "* Alice Martin - ");
		}
	}
}
