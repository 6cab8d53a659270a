/*
 * Builds the secondary text shown for a conversation recipient, chosen by its Type string:
 * Recipient, Tag, Team or SubTeam. Resolve returns a FormattedString of coloured spans from
 * SpanCreator, with role names for a Recipient and member, team or sub-team counts for the others.
 * ResolveString returns a plain bracketed member count for the three group types and an empty
 * string for a Recipient. An unrecognised Type gives an empty result from both methods.
 */
using Melvidex.Mobile.Models.User;
using System.Linq;
using Xamarin.Forms;
using Melvidex.Mobile.Helpers;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class RecipientResolver
	{
		/// <summary>
		/// These wrap the counts in ResolveString, giving text such as " (3 Recipients)".
		/// </summary>
		private const string StartingBracket = " (";
		private const string ClosingBracket = ")";

		public static FormattedString Resolve(RecipientForConversation recipient)
		{
			string recipientTagString;
			string recipientTeamString;
			string recipientSubTeamString;
			var scheduleString = new FormattedString();

			switch (recipient.Type)
			{
				case "Recipient":
					// Build the string for each role
					if (recipient.Roles != null && recipient.Roles.Count != 0)
					{
						foreach (var r in recipient.Roles)
						{
							// A role whose first and last names are equal and start with "Patient"
							// is shown once, in purple; e.g. both names "Patient 4" show "Patient
							// 4".
							if (r.LastName != null && r.FirstName == r.LastName && r.FirstName.StartsWith("Patient"))
							{
								scheduleString.Spans.Add(SpanCreator.MakePurpleSpan(r.FirstName));
							}
							else if (string.IsNullOrEmpty(r.LastName))
							{
								if (string.IsNullOrEmpty(r.FirstName))
								{
									if (!string.IsNullOrEmpty(recipient.Title))
										scheduleString.Spans.Add(SpanCreator.MakeDarkGreySpan(recipient.Title));
								}
								else
								{
									scheduleString.Spans.Add(SpanCreator.MakeDarkGreySpan(r.FirstName));
								}
							}
							else
							{
								// Otherwise the span reads "FirstName: LastName".
								scheduleString.Spans.Add(SpanCreator.MakeDarkGreySpan(r.FirstName + ": " + r.LastName));
							}

							// 'Bullets' between each Role if it's not the last one
							if (!r.Equals(recipient.Roles.LastOrDefault()))
							{
								scheduleString.Spans.Add(SpanCreator.MakeDarkGreySpan(" | "));
							}
						}
					}
					else if (!string.IsNullOrEmpty(recipient.Title))
					{
						// Is a Tag or Team or SubTeam, no roles associated
						scheduleString.Spans.Add(SpanCreator.MakeDarkGreySpan(recipient.Title));
					}
					break;

				case "Tag":
					// Directory
					recipientTagString = string.Empty;
					// Tag text joins the filtered-user count and the team count, e.g. 3 users and
					// 1 team give "3 Recipients | 1 Team"; with neither, an empty span is still
					// added.
					if (recipient.DirectoryFilteredUsers != null && recipient.DirectoryFilteredUsers.Count() > 0)
					{
						recipientTagString =
							recipient.DirectoryFilteredUsers.Count() +
							(recipient.DirectoryFilteredUsers.Count() == 1 ? " Recipient" : " Recipients");
					}
					// Teams
					if (recipient.TagTeamsCount > 0)
					{
						if (recipient.DirectoryFilteredUsers != null && recipient.DirectoryFilteredUsers.Count() > 0)
						{
							// The bar is written only when a user count came before it.
							recipientTagString += " | ";
						}
						recipientTagString += recipient.TagTeamsCount + (recipient.TagTeamsCount == 1 ? " Team" : " Teams");
					}
					scheduleString.Spans.Add(SpanCreator.MakeDarkGreySpan(recipientTagString));
					break;

				case "Team":
					recipientTeamString = string.Empty;
					// Team text works the same way, e.g. 1 member and 2 sub-teams give "1
					// Recipient | 2 Sub Teams".
					if (recipient.Members != null && recipient.Members.Count() > 0)
					{
						recipientTeamString =
							recipient.Members.Count() +
							(recipient.Members.Count() == 1 ? " Recipient" : " Recipients");
					}
					if (recipient.SubTeamCount > 0)
					{
						if (recipient.Members != null && recipient.Members.Count() > 0)
						{
							recipientTeamString += " | ";
						}
						if (recipient.SubTeamCount > 0)
						{
							recipientTeamString += recipient.SubTeamCount + (recipient.SubTeamCount == 1 ? " Sub Team" : " Sub Teams");
						}
					}
					scheduleString.Spans.Add(SpanCreator.MakeDarkGreySpan(recipientTeamString));
					break;

				case "SubTeam":
					recipientSubTeamString = string.Empty;
					// A SubTeam shows only its member count, e.g. "5 Recipients".
					if (recipient.SubTeamMembers != null && recipient.SubTeamMembers.Count() > 0)
					{
						recipientSubTeamString =
							recipient.SubTeamMembers.Count() +
							(recipient.SubTeamMembers.Count() == 1 ? " Recipient" : " Recipients");
					}
					scheduleString.Spans.Add(SpanCreator.MakeDarkGreySpan(recipientSubTeamString));
					break;
			}

			return scheduleString;
		}

		public static string ResolveString(RecipientForConversation recipient)
		{
			string recipientString = string.Empty;
			string recipientTagString;
			string recipientTeamString;
			string recipientSubTeamString;

			switch (recipient.Type)
			{
				// A Recipient gets no count here, so the empty string is returned.
				case "Recipient":
					break;
				case "Tag":
					// Directory
					recipientTagString = string.Empty;
					// Unlike Resolve, a Tag's team count is left out here; only filtered users are
					// counted.
					if (recipient.DirectoryFilteredUsers != null && recipient.DirectoryFilteredUsers.Count() > 0)
					{
						recipientTagString =
							StartingBracket +
							recipient.DirectoryFilteredUsers.Count() +
							(recipient.DirectoryFilteredUsers.Count() == 1 ? " Recipient" : " Recipients") +
							ClosingBracket;
					}
					recipientString = recipientTagString;
					break;
				case "Team":
					recipientTeamString = string.Empty;
					if (recipient.Members != null && recipient.Members.Count() > 0)
					{
						recipientTeamString =
							StartingBracket +
							recipient.Members.Count() +
							(recipient.Members.Count() == 1 ? " Recipient" : " Recipients") +
							ClosingBracket;
					}
					recipientString = recipientTeamString;
					break;
				case "SubTeam":
					recipientSubTeamString = string.Empty;
					if (recipient.SubTeamMembers != null && recipient.SubTeamMembers.Count() > 0)
					{
						recipientSubTeamString =
							StartingBracket +
							recipient.SubTeamMembers.Count() +
							(recipient.SubTeamMembers.Count() == 1 ? " Recipient" : " Recipients") +
							ClosingBracket;
					}
					recipientString = recipientSubTeamString;
					break;
			}

			return recipientString;
		}
	}
}
