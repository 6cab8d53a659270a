/*
 * Starts a server from its own seed file and walks alice through login and PIN creation to the
 * Update Required page. Update Now opens the store; coming back asks for the PIN and shows the
 * page again until she logs out.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// An organisation whose server requires a newer API version than the app's: a server of its own, seeded so.
	[Collection("Device")]
	public class UpdateJobTests
	{
		[Fact]
		public void UpdateRequiredOpensTheStoreAndLogsOut()
		{
			// Port 0 lets the server choose a free port, which is read back from server.Urls once
			// it has started.
			var server = MelvidexServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--seed", Path.Combine(AppContext.BaseDirectory, "Jobs", "update-seed.json") });
			server.StartAsync().GetAwaiter().GetResult();
			try
			{
				using var device = AtLogin(server.Urls.First() + "/");
				LogIn(device, "alice");
				Shows(device, "Create PIN");
				EnterPin(device, "1234");
				Shows(device, "Re-Enter PIN");
				EnterPin(device, "1234");
				Shows(device, "Update Required");
				device.Tap("Update Now");
				Shows(device, "[store] market://details?id=welnera.melvidex.messaging.android");
				device.Back();
				Shows(device, "Enter PIN");
				EnterPin(device, "1234");
				Shows(device, "Update Required");
				device.Tap("Logout");
				Shows(device, "<Log in>");
			}
			finally
			{
				// Stopped in finally, so a failed step leaves no server running.
				server.StopAsync().GetAwaiter().GetResult();
			}
		}
	}
}
