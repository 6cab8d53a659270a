using System;
using System.Linq;
using DeviceStandIn;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// Edit sub-team and join role, from alice's census. Each changes the teams that other jobs read (census, care
	// team), so each runs on a server of its own, and logs out at the end, which lets the app's HTTP clients to it go.
	[Collection("Device")]
	public class TeamAssignmentJobsTests
	{
		static void OnOwnServer(Action<Driver> job)
		{
			var server = MelvidexServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
			server.StartAsync().GetAwaiter().GetResult();
			try
			{
				using var device = LoggedIn(server.Urls.First() + "/");
				device.Tap("Patients");
				Shows(device, "* Attending Physician - Blue Team | <collapse> | Edit");
				Assert.DoesNotContain("Roe, Jane", device.Screen());
				job(device);
				device.Tap("Preferences");
				device.Tap("Log out");
				Shows(device, "<Log in>");
			}
			finally
			{
				server.StopAsync().GetAwaiter().GetResult();
			}
		}

		[Fact]
		public void EditSubTeamAddsAPatient()
		{
			OnOwnServer(device =>
			{
				device.Tap("Edit");
				Shows(device, "== Team Blue Team ==");
				Shows(device, "* Attending Physician\n* Alice Martin");
				device.Tap("Patients");
				Shows(device, "<+ Add Patient>");
				device.Tap("+ Add Patient");
				Shows(device, "* Roe, Jane | Room: 4 West 418-B | Cardiology inpatient");
				device.Tap("Roe, Jane");
				device.Tap("Save");
				Shows(device, "* Jane Roe");
				device.Back();
				Shows(device, "* Roe, Jane | Atrial fibrillation");
			});
		}

		[Fact]
		public void JoinRoleFromCreateAssignment()
		{
			OnOwnServer(device =>
			{
				device.Tap("Create Assignment");
				Shows(device, "== Create Assignment ==");
				device.Tap("Select Team");
				Shows(device, "* Red Team");
				device.Tap("Red Team");
				Shows(device, "* 1 Member");
				Assert.Contains("Attending Physician", device.Screen());
				device.Tap("Done");
				Shows(device, "* Attending Physician - Red Team | <collapse> | Edit");
				Shows(device, "* Roe, Jane | Atrial fibrillation");
				// Joining a team she is already on keeps her on it once.
				device.Tap("Create Assignment");
				device.Tap("Select Team");
				device.Tap("Blue Team");
				Shows(device, "* 1 Member");
				device.Tap("Done");
				Shows(device, "My Patients");
				var census = device.Settle(1500);
				Assert.Equal(census.IndexOf("Attending Physician - Blue Team"), census.LastIndexOf("Attending Physician - Blue Team"));
			});
		}
	}
}
