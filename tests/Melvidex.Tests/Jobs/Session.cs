using DeviceStandIn;
using Xunit;

namespace Melvidex.Tests.Jobs
{
	// The steps every job starts with, as a user goes through them on a fresh device.
	public static class Session
	{
		public static void Shows(Driver device, string text) => Assert.Contains(text, device.WaitFor(text));

		public static Driver AtLogin(string server)
		{
			var device = Driver.Launch(server);
			Shows(device, "<Connect>");
			device.Type("6-Digit Code", "RVG123");
			device.Tap("Connect");
			Shows(device, "<Log in>");
			return device;
		}

		// Logs the user in, creates the PIN and waits for the page the app opens then (the message list).
		public static Driver LoggedIn(string server, string user = "alice", string pin = "1234", string opens = "== Messages ==")
		{
			var device = AtLogin(server);
			device.Type("Username", user);
			device.Type("Password", user + "123");
			device.Tap("Log in");
			Shows(device, "Create PIN");
			EnterPin(device, pin);
			Shows(device, "Re-Enter PIN");
			EnterPin(device, pin);
			Shows(device, opens);
			return device;
		}

		public static void EnterPin(Driver device, string pin)
		{
			foreach (var digit in pin)
				device.Tap(digit.ToString());
		}
	}
}
