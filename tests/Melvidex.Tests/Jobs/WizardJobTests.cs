/*
 * Copies the test seed with carol's wizardRequired flag set, starts a server from that copy, and
 * drives carol through the first-run wizard: terms, roles, groups and contact info. After the
 * device is closed, the test reads the server's store directly to check her saved roles, tags and
 * formatted phone. It then logs her in again to see that the wizard does not come back.
 */
using System;
using System.IO;
using System.Linq;
using MelvidexServer;
using Newtonsoft.Json.Linq;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// The first-run wizard, for carol marked for it on a server of its own (the wizard changes her roles, tags and contact info).
	[Collection("Device")]
	public class WizardJobTests
	{
		[Fact]
		public void FirstRunWizardSavesRolesTagsAndContactInfo()
		{
			var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
			// Single throws unless the seed has exactly one carol, so a changed seed fails here.
			seed["users"].Single(u => (string)u["userName"] == "carol")["wizardRequired"] = true;
			var seedFile = Path.GetTempFileName();
			File.WriteAllText(seedFile, seed.ToString());
			var server = Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--seed", seedFile });
			// Taken right after this Build, so the checks below read this server's records
			// directly rather than through the app.
			var store = Program.Store;
			server.StartAsync().GetAwaiter().GetResult();
			try
			{
				var url = server.Urls.First() + "/";
				using (var device = LoggedIn(url, "carol", opens: "Welcome To"))
				{
					device.Tap("orange_next_btn");
					// Next starts disabled; tapping it before the terms are accepted only brings
					// up the warning.
					Shows(device, "<nxt_btn_disabled>");
					device.Tap("nxt");
					Assert.Contains("Please accept the Terms and Conditions", device.Settle());
					device.Tap("ToggledTOSAcceptedButton");
					device.Tap("nxt");
					Shows(device, "Role(s) Doctor - Attending Physician");
					device.Tap("Role(s) Doctor - Attending Physician");
					device.Tap("Floor Nurse");
					device.Tap("Done");
					device.Tap("nxt");
					Shows(device, "Join teams and other groups");
					device.Tap("Additional Groups (optional)");
					device.Tap("ACLS");
					device.Tap("Done");
					device.Tap("nxt");
					Shows(device, "Let's check your contact info");
					device.Type("example@example.com", "carol@riverside.example");
					device.Type("(555) 555-5555", "5551234567");
					device.Tap("nxt");
					Shows(device, "You're all set!");
					device.Tap("orange_next_btn");
					Shows(device, "== Messages ==");
					Shows(device, "pt. John Doe");
					device.Settle(); // the list has loaded before the app is closed
				}
				var carol = store.Users.Single(u => u.UserName == "carol");
				Assert.Equal(new[] { "Attending Physician", "Floor Nurse" }, store.Memberships(carol).Select(r => r.Name).OrderBy(n => n));
				// ACLS is the only group tapped, so Internal Medicine has to come from carol's
				// seeded tags, which the wizard keeps.
				Assert.Equal(new[] { "ACLS", "Internal Medicine" }, carol.Tags.Select(t => store.Tags.Single(x => x.Id == t).Name).OrderBy(n => n));
				// The ten digits typed are saved formatted: 5551234567 becomes (555) 123-4567.
				Assert.Equal(("carol@riverside.example", "(555) 123-4567"), (carol.Email, carol.Phone));
				using (var device = LoggedIn(url, "carol")) // the next login opens the messages, not the wizard
				{
					Shows(device, "pt. John Doe");
					device.Settle();
				}
			}
			finally
			{
				server.StopAsync().GetAwaiter().GetResult();
				// The temporary seed copy is deleted whether the test passed or not.
				File.Delete(seedFile);
			}
		}
	}
}
