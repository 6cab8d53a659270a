using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// J12: the staff directory, reached through its tab.
	[Collection("Device")]
	public class DirectoryJobsTests
	{
		readonly string server;

		public DirectoryJobsTests(ServerFixture fixture) { server = fixture.Url; }

		[Fact]
		public void SearchTheStaff()
		{
			using var device = LoggedIn(server);
			device.Tap("Directory");
			Shows(device, "Bob Nguyen");
			Shows(device, "Carol Singh");
			device.Type("_searchEntry", "car");
			var screen = device.Settle(1500);
			Assert.Contains("Carol Singh", screen);
			Assert.DoesNotContain("Bob Nguyen", screen);
		}
	}
}
