using System;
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
			LogIn(device, user);
			Shows(device, "Create PIN");
			EnterPin(device, pin);
			Shows(device, "Re-Enter PIN");
			EnterPin(device, pin);
			Shows(device, opens);
			return device;
		}

		// The user logs in on the login page with the seed's password.
		public static void LogIn(Driver device, string user)
		{
			device.Type("Username", user);
			device.Type("Password", user + "123");
			device.Tap("Log in");
		}

		// Does it again until the screen shows the text, as the user does when nothing happened: a tap the page was not ready
		// to take (the patient profile while it slides a tab in), a peer's typing before the page has joined its conversation.
		public static void Again(Driver device, Action act, string shows)
		{
			var end = DateTime.UtcNow.AddSeconds(20);
			do
				act();
			while (!device.WaitFor(shows, 1000).Contains(shows) && DateTime.UtcNow < end);
			Shows(device, shows);
		}

		public static void EnterPin(Driver device, string pin)
		{
			foreach (var digit in pin)
				device.Tap(digit.ToString());
		}
	}
}
