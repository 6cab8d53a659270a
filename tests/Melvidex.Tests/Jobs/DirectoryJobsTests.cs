using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// The staff directory, reached through its tab.
	[Collection("Device")]
	public class DirectoryJobsTests
	{
		readonly string server;

		public DirectoryJobsTests(ServerFixture fixture) { server = fixture.Url; }

		// Carol finds Bob, makes him a favourite (he moves to the top of the directory), then unmakes him. As carol, whose
		// favourites no other job reads.
		[Fact]
		public void SearchAndFavourite()
		{
			using var device = LoggedIn(server, "carol");
			device.Tap("Directory");
			Shows(device, "* Alice Martin | <user_favorite_star_deselected>\n* Bob Nguyen");
			device.Type("_searchEntry", "bo");
			var screen = device.Settle(1500);
			Assert.Contains("Bob Nguyen", screen);
			Assert.DoesNotContain("Alice Martin", screen);
			device.Tap("user_favorite_star_deselected");
			Shows(device, "* Bob Nguyen | <user_favorite_star_selected>");
			device.Type("_searchEntry", "");
			Shows(device, "* Bob Nguyen | <user_favorite_star_selected>\n* Alice Martin");
			device.Tap("user_favorite_star_selected");
			Shows(device, "* Bob Nguyen | <user_favorite_star_deselected>");
		}
	}
}
