using System;
using System.Linq;
using DeviceStandIn;
using Microsoft.AspNetCore.Builder;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// The stand-in server on a free port, shared by the jobs that start the app as the device does.
	public sealed class ServerFixture : IDisposable
	{
		readonly WebApplication server;

		public ServerFixture()
		{
			server = MelvidexServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
			server.StartAsync().GetAwaiter().GetResult();
			Url = server.Urls.First() + "/";
		}

		public string Url { get; }

		public void Dispose() => server.StopAsync().GetAwaiter().GetResult();
	}

	// The app is one per process (Application.Current, the main thread): these run alone, after the other tests.
	[CollectionDefinition("Device", DisableParallelization = true)]
	public class DeviceCollection : ICollectionFixture<ServerFixture> { }

	// Organisation, log in, PIN: each starts the app from SplashActivity on a fresh device.
	[Collection("Device")]
	public class StartJobsTests
	{
		readonly string server;

		public StartJobsTests(ServerFixture fixture) { server = fixture.Url; }

		[Fact]
		public void ChooseOrganisation()
		{
			using var device = Driver.Launch(server);
			Shows(device, "Please enter your 6-digit organization code.");
			device.Type("6-Digit Code", "ZZZ999");
			device.Tap("Connect");
			Shows(device, "That organization code could not be found.");
			device.Tap("OK");
			device.Type("6-Digit Code", "RVG123");
			device.Tap("Connect");
			Shows(device, "[Username]");
		}

		[Fact]
		public void LogIn()
		{
			using var device = AtLogin(server);
			device.Type("Username", "alice");
			device.Type("Password", "wrong");
			device.Tap("Log in");
			Shows(device, "Invalid username or password.");
			device.Type("Password", "alice123");
			device.Tap("Log in");
			Shows(device, "Create PIN");
		}

		[Fact]
		public void PinAskedAgainAfterStopStart()
		{
			using var device = LoggedIn(server);
			device.Stop();
			device.Start();
			Shows(device, "Enter PIN");
			EnterPin(device, "1234");
			Shows(device, "B. Nguyen");
		}

		[Fact]
		public void ThreeWrongPinsLogOut()
		{
			using var device = LoggedIn(server);
			device.Stop();
			device.Start();
			Shows(device, "Enter PIN");
			EnterPin(device, "1111");
			Shows(device, "Incorrect PIN");
			EnterPin(device, "2222");
			EnterPin(device, "3333");
			Shows(device, "<Log in>");
		}
	}
}
