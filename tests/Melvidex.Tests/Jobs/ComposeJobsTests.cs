using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// Compose: recipients typed into the "To" field (TokenField through TokenAutoComplete's view) become tokens.
	[Collection("Device")]
	public class ComposeJobsTests
	{
		readonly string server;

		public ComposeJobsTests(ServerFixture fixture) { server = fixture.Url; }

		// Alice types "car", picks Carol Singh as a token, deletes her with the delete key, picks her again and sends.
		[Fact]
		public void AliceTypesCarolAsATokenRemovesAndReaddsHerAndSends()
		{
			using var device = LoggedIn(server);
			device.Tap("compose");
			Shows(device, "<RecipientsButton>");
			device.Tap("RecipientsButton");
			device.Type("To", "car");
			Shows(device, "* Carol Singh");
			Assert.DoesNotContain("* Bob Nguyen", device.Screen());
			device.Tap("Carol Singh");
			Shows(device, "To [Carol Singh] ");
			device.Delete("To");
			Shows(device, "* Carol Singh");
			Assert.DoesNotContain("[Carol Singh]", device.Screen());
			device.Type("To", "car");
			Shows(device, "To car");
			Shows(device, "* Carol Singh");
			device.Tap("Carol Singh");
			Shows(device, "To [Carol Singh] ");
			device.Tap("Check");
			Shows(device, "Direct Message");
			device.Type("_sendMessageEditor", "Typed you in");
			device.Tap("Send");
			Shows(device, "== Carol Singh ==");
		}
	}
}
