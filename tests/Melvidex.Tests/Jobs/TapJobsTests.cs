using System;
using System.Text.RegularExpressions;
using System.Threading;
using DeviceStandIn;
using Xunit;
using static Melvidex.Tests.Jobs.Session;

namespace Melvidex.Tests.Jobs
{
	// Jobs reached by a tap on a label over a blank button, a long press on a row and its context action, and a cleared
	// field: switch organisation, filter/sort/search/undo, compose with a patient, issue and recipients, remove / leave.
	[Collection("Device")]
	public class TapJobsTests
	{
		readonly string server;

		public TapJobsTests(ServerFixture fixture) { server = fixture.Url; }

		static void Until(Driver device, Func<string, bool> shown)
		{
			for (var end = DateTime.UtcNow.AddSeconds(20); !shown(device.Screen()) && DateTime.UtcNow < end; )
				Thread.Sleep(50);
			Assert.True(shown(device.Screen()), device.Screen());
		}

		static void Hides(Driver device, string text) => Until(device, screen => !screen.Contains(text));

		[Fact]
		public void SwitchOrganisation()
		{
			using var device = AtLogin(server);
			device.Tap("Riverside General Hospital");
			Shows(device, "* Add New Organization");
			device.Tap("Add New Organization");
			Shows(device, "<Cancel>");
			device.Tap("Cancel");
			Shows(device, "<Log in>");
			device.Tap("Riverside General Hospital");
			device.Tap("Riverside General Hospital");
			Shows(device, "<Log in>");
			Assert.Contains("Riverside General Hospital", device.Screen());
		}

		[Fact]
		public void FilterSortSearchAndUndoDelete()
		{
			using var device = LoggedIn(server);
			device.Tap("Filter");
			Shows(device, "== Filters ==");
			device.Tap("Priority (Last 7 Days)");
			device.Back();
			Until(device, screen => screen.IndexOf("* Code Blue") >= 0 && screen.IndexOf("* Code Blue") < screen.IndexOf("* B. Nguyen"));
			device.Tap("Search");
			device.Type("_searchEntry", "Doe");
			Hides(device, "* Jane Roe");
			Shows(device, "* pt. John Doe");
			device.Type("_searchEntry");
			Shows(device, "* Jane Roe");
			device.Tap("Filter");
			Shows(device, "== Filters ==");
			device.Tap("Direct Messages");
			device.Tap("Time");
			device.Back();
			Hides(device, "B. Nguyen");
			device.Settle(); // the list has reloaded for the filter and the sort: a long press on a row it then replaces is lost
			device.Hold("Jane Roe");
			Shows(device, "[actions] <Delete>");
			device.Tap("Delete");
			Shows(device, "UNDO");
			Hides(device, "* Jane Roe");
			device.Tap("UNDO");
			Shows(device, "* Jane Roe");
		}

		// A deleted alert leaves the Messages badge; UNDO brings it back.
		[Fact]
		public void DeletedAlertLeavesTheBadge()
		{
			using var device = LoggedIn(server);
			Shows(device, "* Code Blue");
			var badge = int.Parse(Regex.Match(device.Settle(), @"\[Messages \((\d+)\)\]").Groups[1].Value);
			device.Hold("Code Blue");
			device.Tap("Delete");
			Shows(device, $"[Messages ({badge - 1})]");
			device.Tap("UNDO");
			Shows(device, "* Code Blue");
			Shows(device, $"[Messages ({badge})]");
		}

		// Alice writes about Jane Roe (whose issue goes to Carol) and adds Bob: a conversation no other test reads.
		[Fact]
		public void ComposeWithPatientIssueAndRecipients()
		{
			using var device = LoggedIn(server);
			device.Tap("msg_list_compose");
			Shows(device, "<About Patient (Optional)>");
			device.Tap("About Patient (Optional)");
			Shows(device, "* Jane Roe");
			device.Tap("Jane Roe");
			Shows(device, "Patient Jane Roe");
			device.Tap("Select Issue (optional)...");
			Shows(device, "* Palpitations");
			device.Tap("Palpitations");
			Shows(device, "Carol Singh");
			device.Tap("To");
			Shows(device, "* Bob Nguyen");
			device.Tap("Bob Nguyen");
			device.Tap("Check");
			Shows(device, "Carol Singh, Bob Nguyen");
			device.Tap("Send");
			Shows(device, "== Palpitations ==");
		}

		// Alice starts a conversation about John Doe with Carol, removes her, then leaves it: no one is left in it.
		[Fact]
		public void RemoveParticipantThenLeave()
		{
			using var device = LoggedIn(server);
			device.Tap("msg_list_compose");
			Shows(device, "<About Patient (Optional)>");
			device.Tap("About Patient (Optional)");
			Shows(device, "* John Doe");
			device.Tap("John Doe");
			Shows(device, "Patient John Doe");
			device.Tap("Select Issue (optional)...");
			Shows(device, "* Chest pain");
			device.Tap("Chest pain");
			Shows(device, "Alice Martin, Carol Singh");
			device.Tap("Send");
			Shows(device, "<View Conversation Details>");
			device.Tap("View Conversation Details");
			Shows(device, "* Carol Singh");
			device.Hold("Carol Singh");
			Shows(device, "[actions] <Remove>");
			device.Tap("Remove");
			Shows(device, "1 person in this conversation");
			device.Hold("Alice Martin");
			device.Tap("Remove");
			Shows(device, "== Messages ==");
			Until(device, screen => screen.Split("* pt. John Doe").Length == 2); // only the seeded conversation is left
		}
	}
}
