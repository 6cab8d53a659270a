// Stand-in for the Melvidex backend's data store: the in-memory state of the stand-in server, seeded from seed.json
// (organisation, users, teams, patients, conversations, alerts), and the contract DTOs (003) built from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models;
using WelneRa.Api.Contract.Models.MessageAnyone;
using WelneRa.Api.Contract.Models.PatientCensus;
using WelneRa.Api.Contract.Models.SubTeams;

namespace MelvidexServer
{
	public class Organisation
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string ShortCode { get; set; }
		public string TimeZone { get; set; }
		public int AccessTokenSeconds { get; set; }
		public string PinRequirement { get; set; }
		/// <summary>Signs the access and refresh tokens (Auth), so that they outlive a restart of the server.</summary>
		public string TokenKey { get; set; }
		// The API versions the login answers (an organisation can require an update) and the app versions api/status answers.
		public string MessagingApiVersion { get; set; }
		public string ForceMessagingApiVersion { get; set; }
		public string HandoffApiVersion { get; set; }
		public string ForceHandoffApiVersion { get; set; }
		public string AndroidVersion { get; set; }
		public string AndroidMinVersion { get; set; }
		public string AndroidDownloadUrl { get; set; }
		public string IOSVersion { get; set; }
		public string IOSMinVersion { get; set; }
		public string IOSDownloadUrl { get; set; }
		public WelneRa.Api.Contract.Models.MessageAnyone.FacilityDto Facility { get; set; }
	}

	public class User
	{
		public Guid Id { get; set; }
		public string StaffId { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Title { get; set; }
		public string Sex { get; set; }
		public string Email { get; set; }
		public string Phone { get; set; }
		public string OfficePhone { get; set; }
		public string Pager { get; set; }
		public bool IsSuperAdmin { get; set; }
		public bool IsCareTeamAdmin { get; set; }
		public bool IsTeamManagerAdmin { get; set; }
		public bool CanStartPatientConversation { get; set; }
		public bool WizardRequired { get; set; }
		public bool Disabled { get; set; }
		public List<string> Licenses { get; set; } = new List<string>();
		public List<UserPermissionReadModelDto> Permissions { get; set; } = new List<UserPermissionReadModelDto>();
		public UserSettingsReadmodelDto Settings { get; set; } = new UserSettingsReadmodelDto();
		public List<Guid> Tags { get; set; } = new List<Guid>();
		public HashSet<string> Favorites { get; set; } = new HashSet<string>();
		public Dictionary<string, string> DeviceTokens { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, string> Sessions { get; set; } = new Dictionary<string, string>();
		/// <summary>When the user last called the server.</summary>
		public DateTime? LastSeen { get; set; }
		public string Name => $"{FirstName} {LastName}";
		public bool HasLicense(string license) => Licenses.Contains(license);
	}

	public class Role
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public RoleTypeDto RoleType { get; set; }
		public TemplateTypeDto TemplateType { get; set; }
	}

	public class SubTeam
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public List<UserRoleDto> Members { get; set; } = new List<UserRoleDto>();
		public List<Guid> Patients { get; set; } = new List<Guid>();
		/// <summary>The patients one member follows in a role outside any sub-team ("No Team").</summary>
		public bool NoTeam { get; set; }
	}

	public class Team
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public List<Guid> Members { get; set; } = new List<Guid>();
		public List<Role> Roles { get; set; } = new List<Role>();
		public List<SubTeam> SubTeams { get; set; } = new List<SubTeam>();
		public IEnumerable<SubTeam> Shown => SubTeams.Where(s => !s.NoTeam);
	}

	public class Tag
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string Category { get; set; }
		public string CategoryAbbreviation { get; set; }
		public bool Required { get; set; }
	}

	public class Issue
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string DefaultPriority { get; set; }
		public string DefaultMessage { get; set; }
		public Guid RoutingTemplateId { get; set; }
		public string RoutingTemplateName { get; set; }
		public Guid TeamId { get; set; }
		public List<Guid> Responders { get; set; } = new List<Guid>();
	}

	public class Patient
	{
		public Guid Id { get; set; }
		public string ExternalId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public DateTime DateOfBirth { get; set; }
		public string Sex { get; set; }
		public string Location { get; set; }
		public string Mrn { get; set; }
		public string ServiceType { get; set; }
		public string PrimaryDiagnosis { get; set; }
		public List<string> Allergies { get; set; } = new List<string>();
		public bool IsVIP { get; set; }
		public Guid TeamId { get; set; }
		public List<Guid> Pinned { get; set; } = new List<Guid>();
		public List<Issue> Issues { get; set; } = new List<Issue>();
		public EncounterDto Encounter { get; set; }
		public List<ClinicalSummaryCategoryDto> ClinicalSummary { get; set; } = new List<ClinicalSummaryCategoryDto>();
		public string Name => $"{FirstName} {LastName}";
	}

	public class Item
	{
		public Guid Id { get; set; } = Guid.NewGuid();
		public DateTime Timestamp { get; set; }
		public Guid SenderId { get; set; }
		public string Content { get; set; }
		public string Priority { get; set; }
		public string Event { get; set; }
		public Guid? EventUserId { get; set; }
		public byte[] Media { get; set; }
		public Dictionary<Guid, DateTime> ReceivedBy { get; set; } = new Dictionary<Guid, DateTime>();
	}

	public class Conversation
	{
		public Guid Id { get; set; }
		public string Kind { get; set; }
		public string Subject { get; set; }
		public Guid? PatientId { get; set; }
		public Guid CreatorId { get; set; }
		public List<Guid> Participants { get; set; } = new List<Guid>();
		public List<Item> Items { get; set; } = new List<Item>();
		public HashSet<Guid> DeletedBy { get; set; } = new HashSet<Guid>();
		public Dictionary<Guid, DateTime> ReadBy { get; set; } = new Dictionary<Guid, DateTime>();
		public bool IsEscalated { get; set; }
	}

	public class Alert
	{
		public Guid Id { get; set; }
		public string CodeTemplateName { get; set; }
		public string ShortMessage { get; set; }
		public string LongMessage { get; set; }
		public CodeTypeDto CodeType { get; set; }
		public string CodeColor { get; set; }
		public DateTime Created { get; set; }
		public List<Guid> Recipients { get; set; } = new List<Guid>();
		public Dictionary<Guid, DateTime> ReceivedBy { get; set; } = new Dictionary<Guid, DateTime>();
		public HashSet<Guid> DeletedBy { get; set; } = new HashSet<Guid>();
	}

	public class CallStatsSettings
	{
		public string AppId { get; set; }
		public Dictionary<string, string> PublicKeys { get; set; } = new Dictionary<string, string>();
	}

	/// <summary>The whole state. Every member is guarded by <see cref="Store.Lock"/>.</summary>
	public class Store
	{
		public static readonly object Lock = new object();

		public Organisation Organisation { get; set; }
		public List<User> Users { get; set; } = new List<User>();
		public List<Team> Teams { get; set; } = new List<Team>();
		public List<Tag> Tags { get; set; } = new List<Tag>();
		public List<Patient> Patients { get; set; } = new List<Patient>();
		public List<Conversation> Conversations { get; set; } = new List<Conversation>();
		public List<Alert> Alerts { get; set; } = new List<Alert>();
		public CallStatsSettings CallStats { get; set; } = new CallStatsSettings();

		public static Store Load(string path)
		{
			var seed = JObject.Parse(File.ReadAllText(path));
			var store = seed.ToObject<Store>(JsonSerializer.Create(new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc }));
			// Seeded times are given as minutes before the start of the server.
			var now = DateTime.UtcNow;
			foreach (var (conversation, seeded) in store.Conversations.Zip((JArray)seed["conversations"]))
			{
				foreach (var (item, seededItem) in conversation.Items.Zip((JArray)seeded["items"]))
				{
					item.Timestamp = now.AddMinutes(-(double)(seededItem["minutesAgo"] ?? 0));
				}
				foreach (var userId in conversation.Participants)
				{
					if (!conversation.ReadBy.ContainsKey(userId))
					{
						conversation.ReadBy[userId] = conversation.Items.Where(i => i.SenderId == userId).Select(i => i.Timestamp).DefaultIfEmpty(DateTime.MinValue).Max();
					}
				}
			}
			foreach (var (alert, seeded) in store.Alerts.Zip((JArray)seed["alerts"]))
			{
				alert.Created = now.AddMinutes(-(double)(seeded["minutesAgo"] ?? 0));
			}
			// A factor group's readings are answered newest first: the app shows the first as the current one.
			foreach (var group in store.Patients.SelectMany(p => p.ClinicalSummary).SelectMany(c => c.Panels).SelectMany(p => p.FactorGroups))
			{
				group.Factors = group.Factors.OrderByDescending(f => (DateTime?)((JObject)f)["TimeStamp"]).ToList();
			}
			return store;
		}

		public User User(Guid id) => Users.FirstOrDefault(u => u.Id == id);
		public User UserByStaffId(string staffId) => Users.FirstOrDefault(u => string.Equals(u.StaffId, staffId, StringComparison.OrdinalIgnoreCase));
		public Patient Patient(Guid id) => Patients.FirstOrDefault(p => p.Id == id);
		public Conversation Conversation(Guid id) => Conversations.FirstOrDefault(c => c.Id == id);
		public IEnumerable<Role> Roles => Teams.SelectMany(t => t.Roles);
		public Role Role(Guid id) => Roles.FirstOrDefault(r => r.Id == id);
		public Team TeamOfSubTeam(Guid subTeamId) => Teams.FirstOrDefault(t => t.SubTeams.Any(s => s.Id == subTeamId));
		public SubTeam SubTeam(Guid id) => Teams.SelectMany(t => t.SubTeams).FirstOrDefault(s => s.Id == id);

		// ---- conversations as the user sees them ----

		public IEnumerable<Conversation> ConversationsOf(Guid userId) => Conversations.Where(c => c.Participants.Contains(userId));

		/// <summary>A participant reads the conversation; so does a user who may see its patient (PatientMessaging), to join it.</summary>
		public static bool MayRead(Conversation c, User u) => c.Participants.Contains(u.Id) || (c.PatientId.HasValue && u.HasLicense("PatientMessaging"));

		public IEnumerable<Item> Messages(Conversation c) => c.Items.Where(i => i.Event == null);

		public int Unread(Conversation c, Guid userId)
		{
			var read = c.ReadBy.TryGetValue(userId, out var t) ? t : DateTime.MinValue;
			return Messages(c).Count(i => i.SenderId != userId && i.Timestamp > read);
		}

		public int UnreadMessageCount(Guid userId) => ConversationsOf(userId).Where(c => !c.DeletedBy.Contains(userId)).Count(c => Unread(c, userId) > 0);

		public int UncommittedAlertCount(Guid userId) => Alerts.Count(a => a.Recipients.Contains(userId) && !a.DeletedBy.Contains(userId) && !a.ReceivedBy.ContainsKey(userId));

		public static int Rank(string priority)
		{
			switch ((priority ?? "").ToUpperInvariant())
			{
				case "STAT": return 1;
				case "ASAP": return 2;
				case "AYC": return 3;
				case "IMPORTANT": return 3;
				case "FYI": return 4;
				default: return 5;
			}
		}

		public static string Stamp(DateTime utc) => utc.ToString("MM/dd/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);

		public ParticipantReadModelDto Participant(Conversation c, Guid userId)
		{
			var u = User(userId);
			return new ParticipantReadModelDto
			{
				ConversationId = c.Id, UserId = u.Id, StaffId = u.StaffId, Name = u.Name, FirstName = u.FirstName, LastName = u.LastName,
				Title = u.Title, Active = true, DND = u.Settings.DND, DNDEndDate = u.Settings.DNDEndDate,
				UserIsResponsible = c.CreatorId != userId, UserResponsibilityLevel = c.CreatorId != userId ? "Primary" : null,
				TeamName = Teams.FirstOrDefault(t => t.Members.Contains(userId))?.Name
			};
		}

		public ConversationSummaryTypeDto SummaryType(Conversation c) =>
			c.Kind == "Patient" ? ConversationSummaryTypeDto.Patient : c.Kind == "Direct" ? ConversationSummaryTypeDto.Direct : ConversationSummaryTypeDto.MessageAnyone;

		public T Summary<T>(Conversation c, Guid userId) where T : ConversationDto, new()
		{
			var messages = Messages(c).OrderBy(i => i.Timestamp).ToList();
			var last = messages.LastOrDefault();
			var lastSender = last == null ? null : User(last.SenderId);
			var unread = Unread(c, userId);
			var read = c.ReadBy.TryGetValue(userId, out var t) ? t : DateTime.MinValue;
			var unreadMessages = messages.Where(i => i.SenderId != userId && i.Timestamp > read).ToList();
			var highest = (unreadMessages.Count > 0 ? unreadMessages : messages).OrderBy(i => Rank(i.Priority)).FirstOrDefault()?.Priority;
			var patient = c.PatientId.HasValue ? Patient(c.PatientId.Value) : null;
			var activity = c.Items.Select(i => i.Timestamp).DefaultIfEmpty(DateTime.UtcNow).Max();
			var dto = new T
			{
				Id = c.Id, PatientName = patient?.Name, Location = patient?.Location, Sex = patient?.Sex, IsVIP = patient?.IsVIP ?? false,
				Subject = c.Subject, LastActivityOn = activity, LastActivityOnString = Stamp(activity),
				HasNewActivity = unread > 0, NewActivityCount = unread, LastChatMessageContent = last == null ? null : last.Content ?? "[Image]",
				IsEscalated = c.IsEscalated, Participants = c.Participants.Select(p => Participant(c, p)).ToList(),
				Recipients = string.Join(", ", c.Participants.Where(p => p != userId).Select(p => User(p).Name)),
				HighestMessagePriority = highest, LastMessagePriority = last?.Priority, CurrentUserId = userId,
				PriorityRank = unread > 0 ? Rank(highest) : 10 + Rank(highest)
			};
			dto.ConversationSummaryType = SummaryType(c);
			switch (dto)
			{
				case ConversationSummaryDto s:
					s.LastMessageSenderFirstName = lastSender?.FirstName;
					s.LastMessageSenderLastName = lastSender?.LastName;
					s.Deleted = c.DeletedBy.Contains(userId);
					break;
				case ConversationUpdatedDto u:
					u.LastChatMessageSenderFirstName = lastSender?.FirstName;
					u.LastChatMessageSenderLastName = lastSender?.LastName;
					u.CurrentUserIsSender = last?.SenderId == userId;
					u.SenderId = last?.SenderId ?? Guid.Empty;
					u.IsPatientConversation = patient != null;
					break;
				case MessageAnyoneConversationUpdatedDto m:
					m.ConversationId = c.Id;
					m.MessageId = last?.Id ?? Guid.Empty;
					m.LastChatMessageSenderFirstName = lastSender?.FirstName;
					m.LastChatMessageSenderLastName = lastSender?.LastName;
					m.CurrentUserIsSender = last?.SenderId == userId;
					break;
			}
			return dto;
		}

		public ConversationSummaryDto AlertSummary(Alert a, Guid userId) => new ConversationSummaryDto
		{
			Id = a.Id, ConversationSummaryType = ConversationSummaryTypeDto.Alert, Subject = a.CodeTemplateName, LastActivityOn = a.Created,
			LastActivityOnString = Stamp(a.Created), HasNewActivity = !a.ReceivedBy.ContainsKey(userId), NewActivityCount = a.ReceivedBy.ContainsKey(userId) ? 0 : 1,
			AlertCodeTemplateName = a.CodeTemplateName, AlertShortMessage = a.ShortMessage, AlertCodeType = a.CodeType, CurrentUserId = userId,
			Participants = new List<ParticipantReadModelDto>(), PriorityRank = a.ReceivedBy.ContainsKey(userId) ? 10 : 0, Deleted = a.DeletedBy.Contains(userId)
		};

		public UserMessageReceivedDto Received(Guid userId, DateTime when)
		{
			var u = User(userId);
			var dto = Fill(new UserMessageReceivedDto(), u);
			dto.ReceivedTimestamp = when;
			dto.ReceivedTimestampString = Stamp(when);
			return dto;
		}

		public ConversationItemDto ItemDto(Conversation c, Item i)
		{
			if (i.Event != null)
			{
				var u = i.EventUserId.HasValue ? User(i.EventUserId.Value) : null;
				var data = u == null ? new JObject() : new JObject { ["UserId"] = u.Id, ["DND"] = u.Settings.DND, ["DNDEndDate"] = u.Settings.DNDEndDate };
				if (u != null)
				{
					data["ParticipantUser"] = data.DeepClone();
				}
				return new ConversationItemDto.Event
				{
					Timestamp = i.Timestamp, TimestampUTC = i.Timestamp, TimestampString = Stamp(i.Timestamp),
					ConversationEventType = (ConversationEventTypeDto)Enum.Parse(typeof(ConversationEventTypeDto), i.Event), Content = i.Content,
					EventData = data, UserId = i.EventUserId, DND = u?.Settings.DND ?? false, DNDEndDate = u?.Settings.DNDEndDate
				};
			}
			var sender = User(i.SenderId);
			return new ConversationItemDto.Message
			{
				Timestamp = i.Timestamp, TimestampUTC = i.Timestamp, TimestampString = Stamp(i.Timestamp), ConversationId = c.Id, MessageId = i.Id,
				SenderId = i.SenderId, SenderName = sender?.Name, Priority = i.Priority, Content = i.Content, Viewed = i.ReceivedBy.Count > 0,
				ContentType = i.Media == null ? null : "image/png", FileName = i.Media == null ? null : "image.png",
				Url = i.Media == null ? null : $"api/conversation/{c.Id}/media/{i.Id}", Device = "Mobile",
				ReceivedBy = i.ReceivedBy.Select(r => Received(r.Key, r.Value)).ToList()
			};
		}

		public MessageAnyoneConversationItemDto MessageAnyoneItem(Conversation c, Item i, Guid userId)
		{
			var sender = User(i.SenderId);
			return new MessageAnyoneConversationItemDto
			{
				ConversationId = c.Id, MessageId = i.Id, DateSent = i.Timestamp, Content = i.Content, SenderId = i.SenderId,
				SenderType = ParticipantTypeDto.InternalUser, SenderName = sender?.Name, SenderTitle = sender?.Title, IsMyMessage = i.SenderId == userId
			};
		}

		public PatientReadModelDto PatientDto(Patient p) => p == null ? null : new PatientReadModelDto
		{
			PatientId = p.Id, ExternalId = p.ExternalId, CurrentEncounterId = p.Encounter?.EncounterId.ToString(), FirstName = p.FirstName, LastName = p.LastName,
			Name = p.Name, DateOfBirth = p.DateOfBirth, Sex = p.Sex, Location = p.Location, ServiceType = p.ServiceType, Mrn = p.Mrn, IsVIP = p.IsVIP,
			PrimaryDiagnosis = p.PrimaryDiagnosis, AdmittedDate = p.Encounter?.AdmittedDate, UnitName = p.Encounter?.UnitName
		};

		// ---- users ----

		public static T Fill<T>(T dto, User u) where T : UserInfoReadModelDto
		{
			dto.Id = u.Id; dto.StaffId = u.StaffId; dto.Name = u.Name; dto.FirstName = u.FirstName; dto.LastName = u.LastName; dto.Title = u.Title;
			dto.Email = u.Email; dto.Phone = u.Phone; dto.OfficePhone = u.OfficePhone; dto.Pager = u.Pager; dto.CanCommunicate = !u.Disabled;
			dto.DND = u.Settings.DND; dto.DisabledFromMelvidex = u.Disabled;
			return dto;
		}

		public bool IsOnline(Guid userId) => SignalR.ConnectionsOf(userId).Any();

		public StaffDirectoryInfoReadModelDto Staff(User u, User viewer)
		{
			var roles = Teams.Where(t => t.Members.Contains(u.Id)).SelectMany(t => t.SubTeams).SelectMany(s => s.Members).Where(m => m.UserId == u.Id)
				.Select(m => new RoleInfoReadModelDto { Name = Role(m.RoleId)?.Name, FirstName = u.FirstName, LastName = u.LastName, StaffId = u.StaffId, StaffType = "User" }).ToList();
			var frequent = viewer == null ? 0 : ConversationsOf(viewer.Id).Count(c => c.Participants.Contains(u.Id));
			return new StaffDirectoryInfoReadModelDto
			{
				Id = u.Id, StaffId = u.StaffId, FirstName = u.FirstName, LastName = u.LastName, Name = u.Name, Title = u.Title, Email = u.Email, Phone = u.Phone,
				OfficePhone = u.OfficePhone, Pager = u.Pager, Sex = u.Sex, IsFavorite = viewer != null && viewer.Favorites.Contains(u.StaffId),
				IsOnline = IsOnline(u.Id), OnlineStatus = IsOnline(u.Id) ? OnlineStatusDto.Online : OnlineStatusDto.Offline, CanCommunicate = !u.Disabled,
				StaffType = "User", DND = u.Settings.DND, DNDEndDate = u.Settings.DNDEndDate, Roles = roles, FrequentContactSortOrder = frequent,
				AvatarUrl = null, SortOrder = 1
			};
		}

		public IEnumerable<RoleUserMembershipReadModelDto> Memberships(User u) =>
			Teams.SelectMany(t => t.SubTeams).SelectMany(s => s.Members).Where(m => m.UserId == u.Id).Select(m => m.RoleId).Distinct()
				.Select(r => Role(r)).Where(r => r != null).Select(r => new RoleUserMembershipReadModelDto
				{
					RoleId = r.Id, RoleType = r.RoleType, RoleName = r.Name, Name = r.Name, StaffId = u.StaffId, UserId = u.Id,
					FirstName = u.FirstName, LastName = u.LastName, Title = u.Title, DND = u.Settings.DND
				});

		// ---- patients, census, sub-teams ----

		public PatientCensusDto Census(Patient p, Guid userId) => new PatientCensusDto
		{
			patientId = p.Id, patientName = p.Name, firstName = p.FirstName, lastName = p.LastName, sex = p.Sex, diagnosis = p.PrimaryDiagnosis,
			room = p.Location, currentLocation = p.Location, isVIP = p.IsVIP, pinned = p.Pinned.Contains(userId), isMelvidexPatient = true, serviceType = p.ServiceType,
			numberOfOutstandingMessages = Conversations.Count(c => c.PatientId == p.Id && Unread(c, userId) > 0),
			attendingPhysician = Responsible(p, RoleTypeDto.Doctor), nurse = Responsible(p, RoleTypeDto.Nurse)
		};

		PatientCensusCareProviderDto Responsible(Patient p, RoleTypeDto type)
		{
			var member = Teams.SelectMany(t => t.SubTeams).Where(s => s.Patients.Contains(p.Id)).SelectMany(s => s.Members)
				.FirstOrDefault(m => Role(m.RoleId)?.RoleType == type);
			var u = member == null ? null : User(member.UserId);
			return u == null ? null : new PatientCensusCareProviderDto { userId = u.Id, name = u.Name };
		}

		public SubTeamPatientDto SubTeamPatient(Patient p, SubTeam s) => new SubTeamPatientDto
		{
			PatientId = p.Id, Name = p.Name, FirstName = p.FirstName, LastName = p.LastName, Location = p.Location, IsVIP = p.IsVIP, IsMelvidexPatient = true,
			ServiceType = p.ServiceType,
			RoutingTemplates = p.Issues.GroupBy(i => i.RoutingTemplateId).Select((g, n) => new PatientRoutingTemplateSelectionDto
			{
				PatientId = p.Id, RoutingTemplateId = g.Key, RoutingTemplateName = g.First().RoutingTemplateName, TemplateType = TemplateTypeDto.InpatientAttending,
				Selected = n == 0
			}).ToList()
		};

		public SubTeamReadModelDto SubTeamDto(Team t, SubTeam s)
		{
			var dto = new SubTeamReadModelDto { Id = s.Id, SubTeamId = s.Id, SubTeamName = s.Name, Name = s.Name, TeamId = t.Id, TeamName = t.Name };
			dto.Roles = t.Roles.Select((r, n) => new RoleMemberDto
			{
				RoleId = r.Id, RoleName = r.Name, DisplayOrder = n,
				Members = s.Members.Where(m => m.RoleId == r.Id).Select(m => User(m.UserId)).Where(u => u != null).Select(u => new SubTeamMemberReadModelDto
				{
					SubTeamId = s.Id, UserId = u.Id, UserFullName = u.Name, RoleId = r.Id, RoleName = r.Name, DND = u.Settings.DND
				}).ToList()
			}).ToList();
			dto.TeamMembers = t.Members.Select(m => User(m)).Where(u => u != null).Select(u => new WelneRa.Api.Contract.Models.Teams.TeamMemberReadModelDto
			{
				UserId = u.Id, FirstName = u.FirstName, LastName = u.LastName, StaffId = u.StaffId, Title = u.Title, DND = u.Settings.DND
			}).ToList();
			return dto;
		}
	}
}
