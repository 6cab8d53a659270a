using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// The patient census, reached through its tab.
	[Collection("Device")]
	public class CensusJobsTests
	{
		readonly string server;

		public CensusJobsTests(ServerFixture fixture) { server = fixture.Url; }

		// Alice's own patients, then her Cardiology team's, then a search among them.
		[Fact]
		public void ListFilterByTeamAndSearch()
		{
			using var device = LoggedIn(server);
			device.Tap("Patients");
			Shows(device, "My Patients\n* Attending Physician - Blue Team");
			Assert.Contains("* Doe, John | Chest pain", device.Screen());
			device.Tap("Team Assignments");
			device.Tap("Cardiology");
			Shows(device, "* Roe, Jane | Atrial fibrillation");
			Assert.Contains("Cardiology\n* Blue Team", device.Screen());
			device.Type("_searchEntry", "roe");
			var screen = device.Settle(1500);
			Assert.Contains("Roe, Jane", screen);
			Assert.DoesNotContain("Doe, John", screen);
		}
	}
}
