// Stand-in for the Melvidex messaging server's REST API (/messaging/api/...) and the mass notification receipt
// (/massnotification/api/receipt/mobile): conversations, messages, alerts, user, settings, directory, patients, census,
// sub-teams and wizard, computed from the in-memory state; changes raise the ConversationHub events (SignalR.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelneRa.Api.Contract.Commands;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
using WelneRa.Api.Contract.Models.MessageAnyone;
using WelneRa.Api.Contract.Models.PatientCensus;
using WelneRa.Api.Contract.Models.SubTeams;
using WelneRa.Api.Contract.Models.Teams;

namespace MelvidexServer
{
	public static class Messaging
	{
		static Store S => Program.Store;
		static object L => Store.Lock;

		public static async Task<T> Body<T>(HttpRequest request)
		{
			var text = await new StreamReader(request.Body).ReadToEndAsync();
			return string.IsNullOrWhiteSpace(text) ? default : JsonConvert.DeserializeObject<T>(text, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc });
		}

		/// <summary>The priority string of a message as the app reads it, from the MessagePriorityDto it sent.</summary>
		static string PriorityText(MessagePriorityDto priority, bool direct)
		{
			switch (priority)
			{
				case MessagePriorityDto.OnIt: return "ONIT";
				case MessagePriorityDto.Decline: return "DECLINED";
				case MessagePriorityDto.Priority: return "IMPORTANT";
				case MessagePriorityDto.None: return direct ? "NORMAL" : "FYI";
				default: return direct ? "NORMAL" : priority.ToString().ToUpperInvariant();
			}
		}

		/// <summary>The MessagePriorityDto a priority string names; FYI when it names none.</summary>
		static MessagePriorityDto PriorityOf(string text) => Enum.TryParse<MessagePriorityDto>(text, true, out var priority) ? priority : MessagePriorityDto.FYI;

		static IResult Missing() => Results.NotFound();

		public static void Map(WebApplication app)
		{
			var api = "/messaging/api";

			// ---- inbox ----
			app.MapGet(api + "/conversations", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var rows = S.ConversationsOf(me.Id).Select(c => (Summary: S.Summary<ConversationSummaryDto>(c, me.Id), Conversation: c))
						.Concat(S.Alerts.Where(a => a.Recipients.Contains(me.Id)).Select(a => (Summary: S.AlertSummary(a, me.Id), Conversation: (Conversation)null)))
						.ToList();
					return Json.List(context.Request, rows, r => r.Summary, (r, o) => o["hash"] = Hash(r.Summary, r.Conversation).ToLowerInvariant());
				}
			});
			app.MapPut(api + "/conversations/bulkDelete", async (HttpContext context) => { return await SetDeleted(context, true); });
			app.MapPut(api + "/conversations/bulkUndoDelete", async (HttpContext context) => { return await SetDeleted(context, false); });

			// ---- patient and direct conversations ----
			app.MapGet(api + "/conversation/{id:guid}", (HttpContext context, Guid id) => ReadModel(context, id, false));
			app.MapGet(api + "/conversation/{id:guid}/lastMessage", (HttpContext context, Guid id) => ReadModel(context, id, true));
			app.MapGet(api + "/conversation/{id:guid}/messages", (HttpContext context, Guid id) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var c = S.Conversation(id);
					if (c == null || !Store.MayRead(c, me)) return Missing();
					MarkRead(c, me.Id);
					var rows = c.Items.Select(i => (JObject)Json.Token(S.ItemDto(c, i))).ToList();
					return Json.Ok(new { Total = c.Items.Count, Messages = OData.Apply(context.Request, rows) });
				}
			});
			app.MapPost(api + "/conversation/{id:guid}/message", async (HttpContext context, Guid id) =>
			{
				var command = await Body<SendChatMessageCommandDto>(context.Request);
				return Post(context, id, command?.Content, PriorityText(command?.Priority ?? MessagePriorityDto.FYI, false));
			});
			app.MapPost(api + "/conversation/{id:guid}/OnIt", async (HttpContext context, Guid id) =>
			{
				var command = await Body<SendUserOnItCommandDto>(context.Request);
				return Post(context, id, command?.Message, "ONIT", "UserOnIt");
			});
			app.MapPost(api + "/conversation/{id:guid}/decline", async (HttpContext context, Guid id) =>
			{
				var command = await Body<JObject>(context.Request);
				return Post(context, id, (string)command?.GetValue("message", StringComparison.OrdinalIgnoreCase), "DECLINED", "UserDeclinedResponsibility");
			});
			app.MapPost(api + "/conversation", async (HttpContext context) =>
			{
				var me = Auth.Me(context);
				var command = await Body<CreateConversationCommandDto>(context.Request);
				lock (L)
				{
					var patient = S.Patient(command.PatientId);
					if (patient == null) return Json.Ok(new { message = "Unknown patient" }, 400);
					var recipients = (command.Recipients ?? new List<string>()).Select(r => S.UserByStaffId(r) ?? (Guid.TryParse(r, out var g) ? S.User(g) : null))
						.Where(u => u != null).Select(u => u.Id).ToList();
					if (command.IssueId.HasValue)
					{
						recipients.AddRange(patient.Issues.Where(i => i.Id == command.IssueId).SelectMany(i => i.Responders));
					}
					var c = Create("Patient", command.Subject, me.Id, recipients, patient.Id);
					Add(c, new Item { SenderId = me.Id, Event = "PatientConversationCreated", EventUserId = me.Id, Content = $"{me.Name} started the conversation" });
					return Json.Ok(c.Id);
				}
			});
			app.MapPost(api + "/directMessage", async (HttpContext context) =>
			{
				var me = Auth.Me(context);
				var command = await Body<SendDirectMessageCommandDto>(context.Request);
				Conversation c;
				lock (L)
				{
					c = command.ThreadId.HasValue && command.ThreadId != Guid.Empty ? S.Conversation(command.ThreadId.Value) : null;
					if (c == null)
					{
						var participants = (command.DirectMessageParticipants ?? new List<Guid>()).Where(p => S.User(p) != null && p != me.Id).Distinct().ToList();
						if (participants.Count == 0) return Json.Ok(new { message = "No recipients" }, 400);
						// The same people keep one direct thread.
						c = S.ConversationsOf(me.Id).FirstOrDefault(x => x.Kind == "Direct" && x.Participants.Count == participants.Count + 1 && participants.All(x.Participants.Contains))
							?? Create("Direct", null, me.Id, participants, null);
					}
				}
				var result = Post(context, c.Id, command.Content, PriorityText(command.Priority, true));
				return result is IStatusCodeHttpResult s && s.StatusCode >= 400 ? result : Json.Ok(c.Id);
			});
			app.MapPost(api + "/conversation/{id:guid}/participant", async (HttpContext context, Guid id) =>
			{
				var me = Auth.Me(context);
				var command = await Body<JObject>(context.Request);
				lock (L)
				{
					var c = S.Conversation(id);
					var staffId = (string)command?.GetValue("staffId", StringComparison.OrdinalIgnoreCase);
					var user = S.UserByStaffId(staffId) ?? (Guid.TryParse(staffId, out var g) ? S.User(g) : null);
					if (c == null || user == null) return Missing();
					if (!c.Participants.Contains(user.Id))
					{
						c.Participants.Add(user.Id);
						c.ReadBy[user.Id] = DateTime.MinValue;
						Add(c, new Item { SenderId = me.Id, Event = user.Id == me.Id ? "UserAddedToConversation" : "ParticipantAdded", EventUserId = user.Id, Content = $"{user.Name} was added by {me.Name}" });
						SignalR.Send(user.Id, "ConversationHub", "newConversation", S.Summary<ConversationSummaryDto>(c, user.Id));
					}
					return Results.Ok();
				}
			});
			app.MapDelete(api + "/conversation/{id:guid}/participant/{staffId}", (HttpContext context, Guid id, string staffId) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var c = S.Conversation(id);
					var user = S.UserByStaffId(staffId) ?? (Guid.TryParse(staffId, out var g) ? S.User(g) : null);
					if (c == null || user == null || !c.Participants.Contains(user.Id)) return Missing();
					Add(c, new Item { SenderId = me.Id, Event = "ParticipantRemoved", EventUserId = user.Id, Content = user.Id == me.Id ? $"{user.Name} left the conversation" : $"{user.Name} was removed by {me.Name}" });
					c.Participants.Remove(user.Id);
					SignalR.Send(user.Id, "ConversationHub", "removeConversation", c.Id);
					Badges(user.Id);
					return Results.Ok();
				}
			});
			app.MapPost(api + "/conversation/{id:guid}/media/mobile/{patientName}", (HttpContext context, Guid id) => Media(context, id));
			app.MapPost(api + "/conversation/{id:guid}/media", (HttpContext context, Guid id) => Media(context, id));
			app.MapGet(api + "/conversation/{id:guid}/media/{messageId:guid}", (HttpContext context, Guid id, Guid messageId) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var item = S.Conversation(id)?.Items.FirstOrDefault(i => i.Id == messageId && i.Media != null);
					return item == null || !Store.MayRead(S.Conversation(id), me) ? Missing() : Results.Bytes(item.Media, "image/png");
				}
			});

			// ---- message anyone ----
			app.MapGet(api + "/ma/conversation/{id:guid}", (HttpContext context, Guid id) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var c = S.Conversation(id);
					if (c == null || c.Kind != "MessageAnyone" || !c.Participants.Contains(me.Id)) return Missing();
					var creator = S.User(c.CreatorId);
					return Json.Ok(new MessageAnyoneConversationDto
					{
						ConversationId = c.Id, Subject = c.Subject, Facility = S.Organisation.Facility, CreatorId = creator.Id, CreatorName = creator.Name,
						CreatorTitle = creator.Title, CreatorRole = S.Memberships(creator).FirstOrDefault()?.Name,
						Patient = c.PatientId.HasValue ? S.PatientDto(S.Patient(c.PatientId.Value)) : null,
						Participants = c.Participants.Select(p => new MessageAnyoneConversationParticipantDto
						{
							ConversationId = c.Id, ParticipantId = p, ParticipantType = ParticipantTypeDto.InternalUser, Name = S.User(p).Name
						}).ToList()
					});
				}
			});
			app.MapGet(api + "/ma/conversation/{id:guid}/messages", (HttpContext context, Guid id) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var c = S.Conversation(id);
					if (c == null || !c.Participants.Contains(me.Id)) return Missing();
					MarkRead(c, me.Id);
					var rows = S.Messages(c).Select(i => (JObject)Json.Token(S.MessageAnyoneItem(c, i, me.Id))).ToList();
					return Json.Ok(new { Total = rows.Count, Messages = OData.Apply(context.Request, rows) });
				}
			});
			app.MapGet(api + "/ma/conversation/{id:guid}/lastMessage", (HttpContext context, Guid id) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var c = S.Conversation(id);
					if (c == null || !c.Participants.Contains(me.Id)) return Missing();
					var last = S.Messages(c).OrderBy(i => i.Timestamp).LastOrDefault();
					return Json.Ok(new MessageAnyoneLastMessageDto
					{
						ConversationId = c.Id, MessageId = last?.Id ?? Guid.Empty, Subject = c.Subject, MessageContent = last?.Content,
						SenderName = last == null ? null : S.User(last.SenderId).Name, DateSent = last?.Timestamp ?? DateTime.UtcNow,
						PatientName = c.PatientId.HasValue ? S.Patient(c.PatientId.Value).Name : null
					});
				}
			});
			app.MapPost(api + "/ma/conversation/{id:guid}/message", async (HttpContext context, Guid id) =>
			{
				var command = await Body<SendMessageAnyoneMessageCommandDto>(context.Request);
				var result = Post(context, id, command?.Content, null);
				lock (L)
				{
					return result is IStatusCodeHttpResult s && s.StatusCode >= 400 ? result : Json.Ok(S.Messages(S.Conversation(id)).Last().Id);
				}
			});
			app.MapPost(api + "/ma/conversation", async (HttpContext context) =>
			{
				var me = Auth.Me(context);
				var command = await Body<CreateMessageAnyoneConversationCommandDto>(context.Request);
				Conversation c;
				lock (L)
				{
					var participants = (command.Participants ?? new List<MessageAnyoneParticipantDto>()).Select(p => S.User(p.ParticipantId)?.Id ?? S.Patient(p.ParticipantId)?.Id)
						.Where(p => p.HasValue).Select(p => p.Value).ToList();
					var patientId = participants.FirstOrDefault(p => S.Patient(p) != null);
					c = Create("MessageAnyone", command.Subject, me.Id, participants.Where(p => S.User(p) != null).ToList(), patientId == Guid.Empty ? (Guid?)null : patientId);
				}
				Post(context, c.Id, command.Content, null);
				return Json.Ok(c.Id);
			});

			// ---- alerts ----
			app.MapGet(api + "/alert/{id:guid}", (HttpContext context, Guid id) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var a = S.Alerts.FirstOrDefault(x => x.Id == id && x.Recipients.Contains(me.Id));
					if (a == null) return Missing();
					return Json.Ok(new AlertReadModelDto
					{
						AlertId = a.Id, CreatedTimeStamp = a.Created, CreatedTimeStampString = Store.Stamp(a.Created), LongMessage = a.LongMessage, ShortMessage = a.ShortMessage,
						CodeTemplateName = a.CodeTemplateName, CodeType = a.CodeType, CodeColor = a.CodeColor, SendToEveryone = a.Recipients.Count == S.Users.Count,
						SendToTeams = new List<TeamNameAndIdReadModelDto>(), SendToUnits = new List<UnitLookupReadModelDto>(), SendToTags = new List<TagReadModelDto>(),
						UserAlerts = a.Recipients.Select(r => new AlertUserReadModelDto
						{
							AlertId = a.Id, UserId = r, SentTimeStamp = a.Created, ReceivedTimeStamp = a.ReceivedBy.TryGetValue(r, out var t) ? t : (DateTime?)null
						}).ToList()
					});
				}
			});
			app.MapPut(api + "/receipt/web", async (HttpContext context) => { return await Receipt(context); });
			app.MapPut("/massnotification/api/receipt/mobile", async (HttpContext context) => { return await Receipt(context); });

			// ---- the user ----
			app.MapGet(api + "/me", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					return Json.Ok(new
					{
						me.Id, me.StaffId, me.Name, me.IsSuperAdmin, me.IsCareTeamAdmin, me.IsTeamManagerAdmin, me.CanStartPatientConversation,
						me.Licenses, me.WizardRequired
					});
				}
			});
			app.MapGet(api + "/me/permissions", (HttpContext context) => Json.Ok(Auth.Me(context).Permissions));
			app.MapGet(api + "/me/isUserDisabled", (HttpContext context) => Json.Ok(Auth.Me(context).Disabled));
			app.MapGet(api + "/usersettings", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var s = me.Settings;
					s.UserId = me.Id; s.Email = me.Email; s.Phone = me.Phone; s.Pager = me.Pager; s.OfficePhone = me.OfficePhone;
					s.DNDMinDate = DateTime.UtcNow;
					var delegateUser = S.UserByStaffId(s.DelegateToStaffId);
					s.DelegateToStaffName = delegateUser?.Name;
					s.IsDelegateStaffDisabled = delegateUser?.Disabled ?? false;
					s.TeamMembers = S.Teams.Where(t => t.Members.Contains(me.Id)).SelectMany(t => t.Members).Distinct().Where(u => u != me.Id).Select(u => S.Staff(S.User(u), me)).ToList();
					return Json.Ok(s);
				}
			});
			app.MapPut(api + "/usersettings/preferences", async (HttpContext context) =>
			{
				var me = Auth.Me(context);
				var command = await Body<UpdateUserSettingsCommandDto>(context.Request);
				lock (L)
				{
					var s = me.Settings;
					var dndChanged = s.DND != command.DND || s.DNDEndDate != command.DNDEndDate;
					s.IsCopied = command.IsCopied; s.IsPrimaryResponsibility = command.IsPrimaryResponsibility; s.ArchiveDays = command.ArchiveDays;
					s.FirstCallModalityPreferences = command.FirstCallModalityPreferences ?? s.FirstCallModalityPreferences;
					s.SecondCallModalityPreferences = command.SecondCallModalityPreferences ?? s.SecondCallModalityPreferences;
					s.MassNotifyModalityPreferences = command.MassNotifyModalityPreferences ?? s.MassNotifyModalityPreferences;
					s.DelegateToStaffId = command.DelegateToStaffId; s.ReceiveDirectMessageAlerts = command.ReceiveDirectMessageAlerts;
					s.DND = command.DND; s.DNDEndDate = command.DND ? command.DNDEndDate : null;
					me.Email = command.Email ?? me.Email; me.Phone = command.Phone ?? me.Phone; me.Pager = command.Pager ?? me.Pager; me.OfficePhone = command.OfficePhone ?? me.OfficePhone;
					if (dndChanged)
					{
						// The app shows it as the user's own DND state (PageNavigationViewModel), on each of the user's devices.
						SignalR.Send(me.Id, "ConversationHub", "userDNDEvent", new { UserId = me.Id, s.DND, s.DNDEndDate, OriginatingUserId = me.Id, OriginatingUserSessionId = (string)null });
					}
					return Results.Ok();
				}
			});
			app.MapPost(api + "/devicetoken", async (HttpContext context) =>
			{
				var me = Auth.Me(context);
				var command = await Body<UpdateDeviceTokenCommandDto>(context.Request);
				lock (L)
				{
					me.DeviceTokens[command.DeviceToken ?? command.DeviceId] = command.DeviceName;
					return Results.Ok();
				}
			});
			app.MapDelete(api + "/devicetoken/{token}", (HttpContext context, string token) =>
			{
				lock (L)
				{
					Auth.Me(context).DeviceTokens.Remove(token);
					return Results.Ok();
				}
			});
			app.MapGet(api + "/badge", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					return Json.Ok(new MelvidexBadgeCountReadModelDto { UnreadMessageCount = S.UnreadMessageCount(me.Id), UncommittedAlertCount = S.UncommittedAlertCount(me.Id) });
				}
			});
			app.MapGet(api + "/user/{userId:guid}/session/{clientSessionId}", (HttpContext context, Guid userId, string clientSessionId) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					if (userId != me.Id) return Results.StatusCode(403);
					return Json.Ok(new UserSessionReadModelDto { UserId = me.Id, ClientSessionId = clientSessionId, Content = me.Sessions.TryGetValue(clientSessionId, out var content) ? content : null });
				}
			});
			app.MapPost(api + "/user/{userId:guid}/session", async (HttpContext context, Guid userId) =>
			{
				var me = Auth.Me(context);
				var command = await Body<AddUserSessionCommandDto>(context.Request);
				lock (L)
				{
					if (userId != me.Id) return Results.StatusCode(403);
					if (string.IsNullOrEmpty(command.Content)) me.Sessions.Remove(command.ClientSessionId ?? "");
					else me.Sessions[command.ClientSessionId ?? ""] = command.Content;
					return Results.Ok();
				}
			});
			app.MapGet(api + "/logout/{deviceId}", () => Json.Ok(new { }));
			app.MapGet(api + "/status", () =>
			{
				var o = S.Organisation;
				return Json.Ok(new { o.AndroidVersion, o.IOSVersion, o.AndroidMinVersion, o.IOSMinVersion, o.AndroidDownloadUrl, o.IOSDownloadUrl });
			});
			app.MapGet(api + "/user/{userId:guid}/avatar", (Guid userId, int? size) =>
			{
				lock (L)
				{
					return S.User(userId) == null ? Missing() : Results.Bytes(Png.Solid(size ?? 64, size ?? 64, userId.ToByteArray()), "image/png");
				}
			});
			app.MapGet(api + "/logo", () => Results.Bytes(Png.Solid(200, 60, S.Organisation.Id.ToByteArray()), "image/png"));
			app.MapGet(api + "/wizard/tos", () => Results.Content($"<html><body><h1>{S.Organisation.Name}</h1><p>Terms of service of {S.Organisation.Name} for MELVIDEX.</p></body></html>", "text/html"));
			app.MapGet(api + "/wizard/tc", () => Results.Text($"Terms and conditions of {S.Organisation.Name} for MELVIDEX."));

			// ---- directory ----
			app.MapGet(api + "/directory/staff/mobile", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					return Json.List(context.Request, S.Users.Where(u => u.Id != me.Id && !u.Disabled).Select(u => S.Staff(u, me)).ToList());
				}
			});
			app.MapGet(api + "/directory/staffForConversation", (HttpContext context) => Recipients(context));
			app.MapGet(api + "/directory/conversationRecipients", (HttpContext context) => Recipients(context));
			app.MapGet(api + "/directoryInfo/userId", (HttpContext context, Guid userId) =>
			{
				lock (L)
				{
					var u = S.User(userId);
					if (u == null) return Missing();
					var dto = new UserDirectoryInfoReadModelDto
					{
						Id = u.Id, StaffId = u.StaffId, Name = u.Name, FirstName = u.FirstName, LastName = u.LastName, Title = u.Title, Email = u.Email, Phone = u.Phone,
						OfficePhone = u.OfficePhone, Pager = u.Pager, CanCommunicate = !u.Disabled, DND = u.Settings.DND, DNDEndDate = u.Settings.DNDEndDate,
						DisabledFromMelvidex = u.Disabled, DeviceTokenCount = u.DeviceTokens.Count + (S.IsOnline(u.Id) ? 1 : 0), LastModified = DateTime.UtcNow, UserLastSeenTimestamp = u.LastSeen,
						UserTeams = S.Teams.Where(t => t.Members.Contains(u.Id)).Select(t => TeamDto(t)).ToList(), UserRoles = S.Memberships(u).ToList(),
						Tags = u.Tags.Select(t => S.Tags.FirstOrDefault(x => x.Id == t)).Where(t => t != null)
							.Select(t => new UserTagReadModelDto { UserId = u.Id, TagId = t.Id, TagName = t.Name, TagCategory = t.Category, TagCategoryAbbreviation = t.CategoryAbbreviation }).ToList()
					};
					return Json.Ok(dto);
				}
			});
			app.MapPost(api + "/staff/favorite", async (HttpContext context) =>
			{
				var command = await Body<AddFavoriteCommandDto>(context.Request);
				lock (L)
				{
					if (S.UserByStaffId(command.StaffId) == null) return Missing();
					Auth.Me(context).Favorites.Add(command.StaffId);
					return Results.Ok();
				}
			});
			app.MapDelete(api + "/staff/favorite/{staffId}", (HttpContext context, string staffId) =>
			{
				lock (L)
				{
					Auth.Me(context).Favorites.Remove(staffId);
					return Results.Ok();
				}
			});

			// ---- patients ----
			app.MapGet(api + "/directory/allConversationPatients", (HttpContext context, string query) =>
			{
				lock (L)
				{
					var patients = S.Patients.Where(p => string.IsNullOrWhiteSpace(query) || (p.Name + " " + p.Mrn + " " + p.Location).Contains(query, StringComparison.OrdinalIgnoreCase));
					return Json.List(context.Request, patients.Select((p, n) => new PatientInfoDto
					{
						Id = p.Id.ToString(), PatientId = p.Id, FirstName = p.FirstName, LastName = p.LastName, DateOfBirth = p.DateOfBirth.ToString("MM/dd/yyyy"),
						Sex = p.Sex, Location = p.Location, ServiceType = p.ServiceType, Mrn = p.Mrn, IsVIP = p.IsVIP, IsMelvidexPatient = true,
						PrimaryDiagnosis = p.PrimaryDiagnosis, AdmittedDate = p.Encounter?.AdmittedDate, OrderRanking = n
					}).ToList());
				}
			});
			app.MapGet(api + "/issues/patient/{patientId:guid}", (Guid patientId) =>
			{
				lock (L)
				{
					var p = S.Patient(patientId);
					if (p == null) return Missing();
					return Json.Ok(p.Issues.Select(i => new PatientIssueItemReadModelDto
					{
						PatientId = p.Id, IssueId = i.Id, Name = i.Name, RoutingTemplateId = i.RoutingTemplateId, DefaultMessage = i.DefaultMessage,
						DefaultPriority = PriorityOf(i.DefaultPriority),
						Teams = S.Teams.Where(t => t.Id == i.TeamId).Select(t => TeamListItem(t)).ToList(),
						ConversationCount = S.Conversations.Count(c => c.PatientId == p.Id)
					}).ToList());
				}
			});
			app.MapGet(api + "/careteam/patientescalations/{patientId:guid}/issueid/{issueId:guid}", (Guid patientId, Guid issueId) =>
			{
				lock (L)
				{
					var issue = S.Patient(patientId)?.Issues.FirstOrDefault(i => i.Id == issueId);
					if (issue == null) return Missing();
					var team = S.Teams.First(t => t.Id == issue.TeamId);
					return Json.Ok(new[] { new EscalationScheduleDto
					{
						RoutingTemplateId = issue.RoutingTemplateId, RoutingTemplateName = issue.RoutingTemplateName, TeamId = team.Id, TeamName = team.Name,
						IssueId = issue.Id, IssueName = issue.Name,
						EscalationSteps = issue.Responders.Select((r, n) => (User: S.User(r), Level: n + 1)).Select(x => new EscalationStepDto
						{
							UserId = x.User.Id, UserName = x.User.Name, Level = x.Level, DND = x.User.Settings.DND,
							RoleId = S.Memberships(x.User).FirstOrDefault()?.RoleId ?? Guid.Empty, RoleName = S.Memberships(x.User).FirstOrDefault()?.Name
						}).ToList()
					} });
				}
			});
			app.MapGet(api + "/careteam/patient/{patientId:guid}/issue/{issueId:guid}/teamIds/{teamIds}", (Guid patientId, Guid issueId) =>
			{
				lock (L)
				{
					var issue = S.Patient(patientId)?.Issues.FirstOrDefault(i => i.Id == issueId);
					if (issue == null) return Missing();
					return Json.Ok(issue.Responders.Select((r, n) => new PatientIssueUserReadModelDto
					{
						User = Store.Fill(new UserInfoReadModelDto(), S.User(r)), Responsibility = (RoutingNotificationLevelDto)Math.Min(n + 1, 6)
					}).ToList());
				}
			});
			app.MapGet(api + "/careteam/patient/{patientId:guid}", (Guid patientId) =>
			{
				lock (L)
				{
					var p = S.Patient(patientId);
					if (p == null) return Missing();
					var e = p.Encounter;
					return Json.Ok(new CareTeamPatientInformationReadModelDto
					{
						PatientId = p.Id, Name = p.Name, DateOfBirth = p.DateOfBirth, Sex = p.Sex, Location = p.Location, ServiceType = p.ServiceType, Mrn = p.Mrn,
						AdmittedDate = e?.AdmittedDate, AdmittingPhysician = e?.AdmittingStaff?.Name, AttendingService = p.ServiceType, Unit = e?.UnitName,
						TemplateType = TemplateTypeDto.InpatientAttending,
						InpatientService = CareTeam(p, TemplateTypeDto.InpatientAttending, (team, roles) => new InpatientServiceReadModelDto { Name = "Inpatient Attending", TemplateType = TemplateTypeDto.InpatientAttending, TeamName = team, UserRoles = roles }),
						OutpatientService = CareTeam(p, TemplateTypeDto.OutpatientAttending, (team, roles) => new OutpatientServiceReadModelDto { Name = "Outpatient Attending", TemplateType = TemplateTypeDto.OutpatientAttending, TeamName = team, UserRoles = roles }),
						NursingService = CareTeam(p, TemplateTypeDto.NursingService, (team, roles) => new InpatientServiceReadModelDto { Name = "Nursing", TemplateType = TemplateTypeDto.NursingService, TeamName = team, UserRoles = roles }),
						SpecialistService = CareTeam(p, TemplateTypeDto.SpecialistService, (team, roles) => Supporting("Specialist", TemplateTypeDto.SpecialistService, team, roles)),
						AuxiliaryService = CareTeam(p, TemplateTypeDto.AncillaryService, (team, roles) => Supporting("Auxiliary", TemplateTypeDto.AncillaryService, team, roles))
					});
				}
			});
			app.MapGet(api + "/patient/{patientId:guid}/outstandingMessages", (HttpContext context, Guid patientId) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					return Json.Ok(S.Conversations.Where(c => c.PatientId == patientId && c.Kind == "Patient").Select(c =>
					{
						var creator = S.User(c.CreatorId);
						var first = S.Messages(c).OrderBy(i => i.Timestamp).FirstOrDefault();
						var start = c.Items.Select(i => i.Timestamp).DefaultIfEmpty(DateTime.UtcNow).Min();
						return new PatientOutstandingMessageDto
						{
							ConversationId = c.Id, Subject = c.Subject, OriginatorUserId = creator.Id, OriginatorName = creator.Name, IsOriginatorInDND = creator.Settings.DND,
							Priority = PriorityOf(first?.Priority),
							Status = S.Messages(c).Any(i => i.SenderId != c.CreatorId) ? "Responded" : "Outstanding",
							RecipientText = string.Join(", ", c.Participants.Where(p => p != c.CreatorId).Select(p => S.User(p).Name)),
							AllRecipients = c.Participants.Where(p => p != c.CreatorId).Select(p => new OutstandingMessageParticipantDto { UserId = p, Name = S.User(p).Name }).ToList(),
							ConversationTimestampUtc = start, ConversationResponseDatelineUtc = start.AddHours(1)
						};
					}).ToList());
				}
			});
			app.MapGet(api + "/digest/patient/{patientId:guid}", (HttpContext context, Guid patientId) =>
			{
				lock (L)
				{
					var items = S.Conversations.Where(c => c.PatientId == patientId).SelectMany(c => S.Messages(c).Select(i => new TranscriptItemDto.Message
					{
						ConversationId = c.Id, Subject = c.Subject, MessageId = i.Id, SenderId = i.SenderId, SenderName = S.User(i.SenderId).Name, Content = i.Content,
						Priority = i.Priority, Timestamp = i.Timestamp, TimestampString = Store.Stamp(i.Timestamp), Device = "Mobile",
						FileName = i.Media == null ? null : "image.png", Recipients = string.Join(", ", c.Participants.Where(p => p != i.SenderId).Select(p => S.User(p).Name))
					})).OrderByDescending(i => i.Timestamp).ToList();
					return Json.Ok(items);
				}
			});
			app.MapGet(api + "/patient/{patientId:guid}", (HttpContext context, Guid patientId) =>
			{
				lock (L)
				{
					var p = S.Patient(patientId);
					if (p == null) return Missing();
					return Json.Ok(new
					{
						Patient = S.PatientDto(p),
						Conversations = S.Conversations.Where(c => c.PatientId == p.Id).Select(c => new ConversationListItemDto
						{
							ConversationId = c.Id, Subject = c.Subject, PatientName = p.Name, ConversationType = ConversationTypeDto.PatientOriented,
							Timestamp = c.Items.Select(i => i.Timestamp).DefaultIfEmpty(DateTime.UtcNow).Min(),
							LastConversationMessageTimestamp = c.Items.Select(i => i.Timestamp).DefaultIfEmpty(DateTime.UtcNow).Max()
						}).ToList()
					});
				}
			});

			// ---- census ----
			app.MapGet(api + "/patientCensus", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var mine = S.Teams.SelectMany(t => t.SubTeams.Select(s => (Team: t, Sub: s))).SelectMany(x => x.Sub.Members.Where(m => m.UserId == me.Id).Select(m => new MyPatientCensusDto
					{
						TeamId = x.Sub.NoTeam ? (Guid?)null : x.Team.Id, TeamName = x.Sub.NoTeam ? null : x.Team.Name, SubTeamId = x.Sub.NoTeam ? (Guid?)null : x.Sub.Id,
						SubTeamName = x.Sub.NoTeam ? "No Team" : x.Sub.Name, RoleId = m.RoleId, RoleName = S.Role(m.RoleId)?.Name,
						Patients = x.Sub.Patients.Select(p => S.Census(S.Patient(p), me.Id)).ToList()
					})).ToList();
					return Json.Ok(new { MyPatients = mine, PinnedPatients = S.Patients.Where(p => p.Pinned.Contains(me.Id)).Select(p => S.Census(p, me.Id)).ToList() });
				}
			});
			app.MapGet(api + "/patientCensus/myTeams", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					return Json.Ok(S.Teams.Where(t => t.Members.Contains(me.Id)).Select(t => CensusTeam(t, me.Id)).ToList());
				}
			});
			app.MapGet(api + "/patientCensus/team/{teamId:guid}", (HttpContext context, Guid teamId) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var t = S.Teams.FirstOrDefault(x => x.Id == teamId);
					return t == null ? Missing() : Json.Ok(CensusTeam(t, me.Id));
				}
			});
			app.MapPost(api + "/patientCensus/searchAudit/{searchText}", (HttpContext context, string searchText) =>
			{
				Console.WriteLine($"[audit] {Auth.Me(context).Name} searched patients for '{searchText}'");
				return Results.Ok();
			});
			app.MapPost(api + "/patientCensus/{patientId:guid}/{state}", (HttpContext context, Guid patientId, string state) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var p = S.Patient(patientId);
					if (p == null || (state != "pinned" && state != "unpinned")) return Missing();
					p.Pinned.Remove(me.Id);
					if (state == "pinned") p.Pinned.Add(me.Id);
					return Results.Ok();
				}
			});
			app.MapGet(api + "/patientCensus/searchByRole/{roleId:guid}", (HttpContext context, Guid roleId) =>
			{
				lock (L)
				{
					var team = S.Teams.FirstOrDefault(t => t.Roles.Any(r => r.Id == roleId));
					return team == null ? Missing() : TeamPatients(context, team, context.Request.Query["filters"]);
				}
			});

			// ---- sub-teams and roles ----
			app.MapGet(api + "/subTeam/{subTeamId:guid}", (Guid subTeamId) =>
			{
				lock (L)
				{
					var t = S.TeamOfSubTeam(subTeamId);
					return t == null ? Missing() : Json.Ok(S.SubTeamDto(t, S.SubTeam(subTeamId)));
				}
			});
			app.MapGet(api + "/subTeam/{subTeamId:guid}/patients", (Guid subTeamId) =>
			{
				lock (L)
				{
					var s = S.SubTeam(subTeamId);
					return s == null ? Missing() : Json.Ok(s.Patients.Select(p => S.SubTeamPatient(S.Patient(p), s)).ToList());
				}
			});
			app.MapGet(api + "/subteam/search/team/{teamId:guid}/role/{roleId:guid}", (HttpContext context, Guid teamId, Guid roleId) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var t = S.Teams.FirstOrDefault(x => x.Id == teamId);
					return t == null ? Missing() : Json.List(context.Request, t.Members.Select(m => S.Staff(S.User(m), me)).ToList());
				}
			});
			app.MapGet(api + "/subteam/search/team/{teamId:guid}/patients", (HttpContext context, Guid teamId) =>
			{
				lock (L)
				{
					var t = S.Teams.FirstOrDefault(x => x.Id == teamId);
					return t == null ? Missing() : TeamPatients(context, t, context.Request.Query["filters"]);
				}
			});
			app.MapPut(api + "/subteam/{subTeamId:guid}", async (HttpContext context, Guid subTeamId) =>
			{
				var command = await Body<SaveSubTeamAssignmentCommandDto>(context.Request);
				lock (L)
				{
					var s = S.SubTeam(subTeamId);
					if (s == null) return Missing();
					if (command.Members != null) s.Members = command.Members.Where(m => S.User(m.UserId) != null && S.Role(m.RoleId) != null).DistinctBy(m => (m.UserId, m.RoleId)).ToList();
					if (command.Patients != null) s.Patients = command.Patients.Select(p => p.PatientId).Where(p => S.Patient(p) != null).Distinct().ToList();
					return Results.Ok();
				}
			});
			app.MapPost(api + "/patient/joinCareTeam", async (HttpContext context) =>
			{
				var command = await Body<JoinPatientCareTeamCommandDto>(context.Request);
				lock (L)
				{
					var team = S.Teams.FirstOrDefault(t => t.Roles.Any(r => r.Id == command.RoleId));
					if (team == null) return Missing();
					var noTeam = NoTeam(team, command.UserId, command.RoleId);
					noTeam.Patients = (command.Patients ?? new List<PatientRoutingTemplateDto>()).Select(p => p.PatientId).Where(p => S.Patient(p) != null).Distinct().ToList();
					return Results.Ok();
				}
			});
			app.MapGet(api + "/me/role/{roleId:guid}/patients", (HttpContext context, Guid roleId) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					var team = S.Teams.FirstOrDefault(t => t.Roles.Any(r => r.Id == roleId));
					if (team == null) return Missing();
					var noTeam = NoTeam(team, me.Id, roleId);
					return Json.Ok(noTeam.Patients.Select(p => S.SubTeamPatient(S.Patient(p), noTeam)).ToList());
				}
			});
			app.MapGet(api + "/me/subteams", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					return Json.Ok(S.Teams.Where(t => t.Members.Contains(me.Id)).SelectMany(t => t.Shown.Select(s => S.SubTeamDto(t, s))).ToList());
				}
			});
			app.MapGet(api + "/me/roles", (HttpContext context) =>
			{
				lock (L)
				{
					return Json.Ok(S.Memberships(Auth.Me(context)).ToList());
				}
			});
			app.MapGet(api + "/subteam/{subTeamId:guid}/patientPopulationFilters", (Guid subTeamId) =>
			{
				lock (L)
				{
					var t = S.TeamOfSubTeam(subTeamId);
					return t == null ? Missing() : Json.Ok(Filters(t));
				}
			});
			app.MapGet(api + "/subteam/{subTeamId:guid}/patientPopulationFilters/{filterId:guid}/description", (Guid subTeamId, Guid filterId) =>
			{
				lock (L)
				{
					var t = S.TeamOfSubTeam(subTeamId);
					var filter = t == null ? null : Filters(t).FirstOrDefault(f => f.Id == filterId);
					return filter == null ? Missing() : Json.Ok(filter.Filters.Select(f => new FilterDescriptionDto
					{
						FilterType = f.FilterType, FilterName = f.FilterName,
						Display = S.Patients.Where(p => p.TeamId == t.Id && p.ServiceType == f.FilterValue).Select(p => new FilterDisplayDto { Caption = p.Name, Display = p.Location }).ToList()
					}).ToList());
				}
			});

			// ---- wizard ----
			app.MapGet(api + "/wizard/info", (HttpContext context) =>
			{
				var me = Auth.Me(context);
				lock (L)
				{
					return Json.Ok(new UserWizardInfoReadModelDto
					{
						UserId = me.Id, Name = me.Name, Email = me.Email, Phone = me.Phone, OfficePhone = me.OfficePhone, Pager = me.Pager,
						Teams = S.Teams.Where(t => t.Members.Contains(me.Id)).Select(t => TeamDto(t)).ToList(),
						Roles = S.Memberships(me).Select(r => new RoleReadModelDto { RoleId = r.RoleId, RoleType = r.RoleType, Name = r.Name }).ToList(),
						Tags = me.Tags.Select(t => S.Tags.FirstOrDefault(x => x.Id == t)).Where(t => t != null)
							.Select(t => new UserTagReadModelDto { UserId = me.Id, TagId = t.Id, TagName = t.Name, TagCategory = t.Category, TagCategoryAbbreviation = t.CategoryAbbreviation }).ToList()
					});
				}
			});
			app.MapGet(api + "/wizard/roles", () =>
			{
				lock (L)
				{
					return Json.Ok(S.Roles.Select(r => new RoleItemReadModelDto
					{
						Id = r.Id, RoleType = r.RoleType, Name = r.Name, TemplateTypes = new[] { r.TemplateType },
						Members = S.Users.SelectMany(u => S.Memberships(u)).Where(m => m.RoleId == r.Id).ToList(),
						UserCount = S.Users.Count(u => S.Memberships(u).Any(m => m.RoleId == r.Id))
					}).ToList());
				}
			});
			app.MapGet(api + "/wizard/tagCategories", () =>
			{
				lock (L)
				{
					return Json.Ok(S.Tags.GroupBy(t => t.Category).Select((g, n) => new TagCategoryReadModelDto { Name = g.Key, Abbreviation = g.First().CategoryAbbreviation, Required = g.Any(t => t.Required), SortOrder = n }).ToList());
				}
			});
			app.MapGet(api + "/wizard/tags", (HttpContext context) =>
			{
				lock (L)
				{
					return Json.List(context.Request, S.Tags.Select((t, n) => new TagReadModelDto
					{
						Id = t.Id, Name = t.Name, Category = t.Category, CategoryAbbreviation = t.CategoryAbbreviation, Required = t.Required, SortOrder = (short)n,
						Users = S.Users.Where(u => u.Tags.Contains(t.Id)).Select(u => Store.Fill(new UserInfoReadModelDto(), u)).ToList(), Teams = new List<TeamReadModelDto>()
					}).ToList());
				}
			});
			app.MapGet(api + "/wizard/teams", (HttpContext context) =>
			{
				lock (L)
				{
					return Json.List(context.Request, S.Teams.Select(t => TeamListItem(t)).ToList());
				}
			});
			app.MapPost(api + "/wizard", async (HttpContext context) =>
			{
				var me = Auth.Me(context);
				var command = await Body<SaveWizardCommandDto>(context.Request);
				lock (L)
				{
					me.Email = command.Email ?? me.Email; me.Phone = command.Phone ?? me.Phone; me.Pager = command.Pager ?? me.Pager; me.OfficePhone = command.OfficePhone ?? me.OfficePhone;
					// An empty list leaves what it names unchanged: the profile's Contact Info sends none, the wizard its required entries.
					if (command.Tags?.Count > 0) me.Tags = command.Tags.Where(t => S.Tags.Any(x => x.Id == t)).ToList();
					var teams = command.Teams?.Count > 0 ? command.Teams : S.Teams.Where(t => t.Members.Contains(me.Id)).Select(t => t.Id).ToList();
					foreach (var team in S.Teams)
					{
						team.Members.Remove(me.Id);
						if (teams.Contains(team.Id) || team.Roles.Any(r => command.Roles?.Contains(r.Id) == true)) team.Members.Add(me.Id);
						foreach (var role in team.Roles.Where(r => command.Roles?.Contains(r.Id) == true))
						{
							NoTeam(team, me.Id, role.Id);
						}
					}
					me.WizardRequired = false;
					return Results.StatusCode(202);
				}
			});
		}

		// ---- helpers (callers hold the lock) ----

		static string Hash(ConversationDto s, Conversation c) =>
			string.Join(" ", new[] { s.PatientName, s.Subject, s.Recipients, s.LastChatMessageContent, (s as ConversationSummaryDto)?.AlertShortMessage, (s as ConversationSummaryDto)?.AlertCodeTemplateName }
				.Concat(c == null ? new string[0] : c.Participants.Select(p => S.User(p).Name)).Where(x => x != null));

		static async Task<IResult> SetDeleted(HttpContext context, bool deleted)
		{
			var me = Auth.Me(context);
			var ids = await Body<List<Guid>>(context.Request) ?? new List<Guid>();
			lock (L)
			{
				foreach (var c in ids.Select(S.Conversation).Where(c => c != null && c.Participants.Contains(me.Id)))
				{
					if (deleted) c.DeletedBy.Add(me.Id); else c.DeletedBy.Remove(me.Id);
				}
				foreach (var a in S.Alerts.Where(a => ids.Contains(a.Id) && a.Recipients.Contains(me.Id)))
				{
					if (deleted) a.DeletedBy.Add(me.Id); else a.DeletedBy.Remove(me.Id);
				}
				Badges(me.Id);
				return deleted ? Results.StatusCode(202) : Results.Ok();
			}
		}

		static IResult ReadModel(HttpContext context, Guid id, bool lastOnly)
		{
			var me = Auth.Me(context);
			lock (L)
			{
				var c = S.Conversation(id);
				if (c == null || !Store.MayRead(c, me)) return Missing();
				var messages = S.Messages(c).OrderBy(i => i.Timestamp).ToList();
				var last = messages.LastOrDefault();
				var dto = new ConversationReadModelDto
				{
					Id = c.Id, Subject = c.Subject, Patient = c.PatientId.HasValue ? S.PatientDto(S.Patient(c.PatientId.Value)) : null,
					Participants = c.Participants.Select(p => S.Participant(c, p)).ToList(),
					ReceiveCount = last?.ReceivedBy.Count ?? 0, ReceivedBy = last == null ? new List<UserMessageReceivedDto>() : last.ReceivedBy.Select(r => S.Received(r.Key, r.Value)).ToList(),
					LastMessageSeen = messages.LastOrDefault(m => m.ReceivedBy.Count > 0)?.Id,
					Messages = (lastOnly ? messages.TakeLast(1) : c.Items.OrderByDescending(i => i.Timestamp).Take(20)).Select(i => S.ItemDto(c, i)).ToList(),
					FirstContactMessagePriority = PriorityOf(messages.FirstOrDefault()?.Priority)
				};
				if (!lastOnly) MarkRead(c, me.Id);
				return Json.Ok(dto);
			}
		}

		static void MarkRead(Conversation c, Guid userId)
		{
			if (!c.Participants.Contains(userId)) return;
			var before = S.Unread(c, userId);
			c.ReadBy[userId] = DateTime.UtcNow;
			if (before > 0) Badges(userId);
		}

		public static void Badges(Guid userId) =>
			SignalR.Send(userId, "ConversationHub", "userBadgesUpdated", new { UserId = userId, UnreadMessageCount = S.UnreadMessageCount(userId), UncommittedAlertCount = S.UncommittedAlertCount(userId) });

		static Conversation Create(string kind, string subject, Guid creator, IEnumerable<Guid> recipients, Guid? patientId)
		{
			var c = new Conversation { Id = Guid.NewGuid(), Kind = kind, Subject = subject, CreatorId = creator, PatientId = patientId };
			c.Participants.Add(creator);
			c.Participants.AddRange(recipients.Where(r => r != creator).Distinct());
			foreach (var p in c.Participants) c.ReadBy[p] = DateTime.UtcNow;
			S.Conversations.Add(c);
			return c;
		}

		/// <summary>Adds an item; an event goes as newEvent to the users who have the conversation joined.</summary>
		static void Add(Conversation c, Item item)
		{
			item.Timestamp = DateTime.UtcNow;
			c.Items.Add(item);
			if (item.Event != null)
			{
				var dto = S.ItemDto(c, item);
				SignalR.SendJoined(c.Id, Guid.Empty, "ConversationHub", "newEvent", c.Id, dto);
			}
		}

		/// <summary>A message from the caller: stored, then newMessage (or newMessageAnyoneMessage), the inbox events and the badges go to the participants.</summary>
		static IResult Post(HttpContext context, Guid id, string content, string priority, string eventType = null, byte[] media = null)
		{
			var me = Auth.Me(context);
			lock (L)
			{
				var c = S.Conversation(id);
				if (c == null) return Missing();
				if (!c.Participants.Contains(me.Id)) return Results.StatusCode(403);
				if (string.IsNullOrWhiteSpace(content) && media == null) return Json.Ok(new { message = "The message is empty." }, 400);
				var item = new Item { SenderId = me.Id, Content = media == null ? content : null, Priority = priority, Media = media };
				Add(c, item);
				MarkRead(c, me.Id);
				c.DeletedBy.Clear();
				var isNew = S.Messages(c).Count() == 1;
				foreach (var p in c.Participants)
				{
					if (c.Kind == "MessageAnyone")
					{
						SignalR.Send(p, "ConversationHub", "newMessageAnyoneMessage", S.MessageAnyoneItem(c, item, p));
						SignalR.Send(p, "ConversationHub", "messageAnyoneConversationUpdated", S.Summary<MessageAnyoneConversationUpdatedDto>(c, p));
					}
					else
					{
						SignalR.Send(p, "ConversationHub", "newMessage", c.Id, S.ItemDto(c, item));
						SignalR.Send(p, "ConversationHub", "conversationUpdated", S.Summary<ConversationUpdatedDto>(c, p));
					}
					if (p != me.Id)
					{
						if (isNew) SignalR.Send(p, "ConversationHub", "newConversation", S.Summary<ConversationSummaryDto>(c, p));
						Badges(p);
					}
				}
				if (eventType != null)
				{
					Add(c, new Item { SenderId = me.Id, Event = eventType, EventUserId = me.Id, Content = $"{me.Name}: {content}" });
				}
				return Results.Ok();
			}
		}

		static async Task<IResult> Media(HttpContext context, Guid id)
		{
			if (!context.Request.HasFormContentType) return Json.Ok(new { message = "Expected multipart/form-data" }, 400);
			var form = await context.Request.ReadFormAsync();
			var file = form.Files.FirstOrDefault();
			if (file == null) return Json.Ok(new { message = "No file" }, 400);
			var bytes = new MemoryStream();
			await file.CopyToAsync(bytes);
			string priority = context.Request.Query["priority"];
			var direct = S.Conversation(id)?.Kind == "Direct";
			return Post(context, id, null, PriorityText(PriorityOf(priority), direct), null, bytes.ToArray());
		}

		/// <summary>Alert receipts: the body's field names are not known, so any Guid in it that names an alert of the user counts.</summary>
		static async Task<IResult> Receipt(HttpContext context)
		{
			var me = Auth.Me(context);
			var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
			lock (L)
			{
				var marked = 0;
				foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(body, "[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12}"))
				{
					var alert = S.Alerts.FirstOrDefault(a => a.Id == Guid.Parse(m.Value) && a.Recipients.Contains(me.Id));
					if (alert != null && !alert.ReceivedBy.ContainsKey(me.Id))
					{
						alert.ReceivedBy[me.Id] = DateTime.UtcNow;
						SignalR.Send(me.Id, "ConversationHub", "alertReceived", new { AlertId = alert.Id });
						marked++;
					}
				}
				if (marked > 0) Badges(me.Id);
				return Results.Ok();
			}
		}

		static IResult Recipients(HttpContext context)
		{
			var me = Auth.Me(context);
			lock (L)
			{
				var staff = S.Users.Where(u => u.Id != me.Id && !u.Disabled).Select(u => S.Staff(u, me)).ToList();
				// Hash as the app's ConversationRecipientSearchable computes it: role names, names, title, phone.
				return Json.List(context.Request, staff, (s, o) =>
					o["hash"] = $"{string.Join(" ", s.Roles.Select(r => r.Name))} {s.FirstName} {s.LastName} {s.Name} {s.Title} {s.Phone}".ToLowerInvariant());
			}
		}

		static TeamReadModelDto TeamDto(Team t) => new TeamReadModelDto
		{
			TeamId = t.Id, Name = t.Name, SubTeams = t.Shown.Select(s => S.SubTeamDto(t, s)).ToList(),
			Members = t.Members.Select(m => S.User(m)).Where(u => u != null).Select(u => new TeamMemberReadModelDto { UserId = u.Id, StaffId = u.StaffId, FirstName = u.FirstName, LastName = u.LastName, Title = u.Title, DND = u.Settings.DND }).ToList()
		};

		static TeamListItemReadModelDto TeamListItem(Team t) => new TeamListItemReadModelDto
		{
			Id = t.Id, TeamId = t.Id, Name = t.Name, MemberCount = t.Members.Count, SubTeamCount = t.Shown.Count(), Units = new List<UnitReadModelDto>(),
			Tags = new List<TeamTagReadModelDto>(), Members = TeamDto(t).Members.ToList(), SubTeams = t.Shown.Select(s => S.SubTeamDto(t, s)).ToList()
		};

		static PatientCensusTeamDto CensusTeam(Team t, Guid userId) => new PatientCensusTeamDto
		{
			TeamId = t.Id, Name = t.Name, MemberCount = t.Members.Count,
			Team = new PatientCensusTeamInfoDto { TeamId = t.Id, Name = t.Name },
			SubTeams = t.Shown.Select(s => new PatientCensusSubTeamDto { SubTeamId = s.Id, SubTeamName = s.Name, Patients = s.Patients.Select(p => S.Census(S.Patient(p), userId)).ToList() }).ToList(),
			Patients = S.Patients.Where(p => p.TeamId == t.Id).Select(p => S.Census(p, userId)).ToList()
		};

		/// <summary>A patient population filter per service type of the team's patients.</summary>
		static List<PatientPopulationFilterReadModelDto> Filters(Team t) =>
			S.Patients.Where(p => p.TeamId == t.Id).Select(p => p.ServiceType).Distinct().Select(service => new PatientPopulationFilterReadModelDto
			{
				Id = new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(t.Id + service))), Name = service, Description = $"{service} patients of {t.Name}",
				Filters = new List<PatientPopulationFilterDetailReadModelDto> { new PatientPopulationFilterDetailReadModelDto { FilterType = PatientPopulationFilterTypeDto.List, FilterName = "Service", FilterValue = service } }
			}).ToList();

		/// <summary>One service of the patient's care team: the members of the patient's sub-teams whose role has that template; null when none has.</summary>
		static T CareTeam<T>(Patient p, TemplateTypeDto template, Func<string, List<RoleUserDto>, T> service) where T : class
		{
			var members = S.Teams.SelectMany(t => t.Shown).Where(s => s.Patients.Contains(p.Id))
				.SelectMany(s => s.Members.Select(m => (SubTeam: s, Role: S.Role(m.RoleId), User: S.User(m.UserId)))).Where(x => x.Role?.TemplateType == template && x.User != null).ToList();
			return members.Count == 0 ? null : service(string.Join(", ", members.Select(x => x.SubTeam.Name).Distinct()), members.Select(x => new RoleUserDto
			{
				UserId = x.User.Id, StaffId = x.User.StaffId, UserName = x.User.Name, Title = x.User.Title, DND = x.User.Settings.DND, RoleId = x.Role.Id, RoleName = x.Role.Name
			}).ToList());
		}

		static SupportingServiceReadModelDto Supporting(string name, TemplateTypeDto template, string team, List<RoleUserDto> roles) =>
			new SupportingServiceReadModelDto { Name = name, Services = new List<SupportingServiceDto> { new SupportingServiceDto { ServiceName = name, TemplateType = template, PatientTmpl = team, UserRoles = roles } } };

		static IResult TeamPatients(HttpContext context, Team team, string filters)
		{
			var chosen = (filters ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(f => Guid.TryParse(f, out var g) ? g : Guid.Empty).ToList();
			var services = Filters(team).Where(f => chosen.Contains(f.Id)).SelectMany(f => f.Filters).Select(f => f.FilterValue).ToList();
			var patients = S.Patients.Where(p => p.TeamId == team.Id && (chosen.Count == 0 || services.Contains(p.ServiceType))).Select(p => S.SubTeamPatient(p, null)).ToList();
			return Json.List(context.Request, patients);
		}

		/// <summary>The user's "No Team" sub-team for a role: the patients one follows in a role without a sub-team.</summary>
		static SubTeam NoTeam(Team team, Guid userId, Guid roleId)
		{
			var s = team.SubTeams.FirstOrDefault(x => x.NoTeam && x.Members.Any(m => m.UserId == userId && m.RoleId == roleId));
			if (s == null)
			{
				s = new SubTeam { Id = Guid.NewGuid(), Name = "No Team", NoTeam = true, Members = { new UserRoleDto { UserId = userId, RoleId = roleId } } };
				team.SubTeams.Add(s);
			}
			return s;
		}
	}
}
