/*
 * Converts the Melvidex.Mobile app models to and from the WelneRa API contract DTOs: read models
 * become users, staff, recipients, preferences, sessions and permissions, and app objects become
 * update or add command DTOs. Each method is static, takes one source, builds a new target with an
 * object initializer and copies fields one by one, so the class keeps no shared state and needs no
 * call order. Most methods return null for a null source. Date fields, enum-like values,
 * permissions and contact or message preferences are handed to resolver or helper classes. The
 * settings mapper reuses MapUser for team members.
 */
using WelneRa.Api.Contract.Commands;
using WelneRa.Api.Contract.Models;
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Messages;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using UserPreferences = Melvidex.Mobile.Models.User.UserPreferences;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles
{
    /// <summary>
    /// Has no fields or instance members. Overloads are chosen by the compile-time type of the
    /// argument, so a call such as Map(user) returns a delegated user rather than a Staff or
    /// ConversationMember.
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        /// Builds a User from the user-info read model. StaffType is always set to User no matter
        /// what the DTO holds. The three timestamps go through UtcDateTimeResolver, while every
        /// other field is copied unchanged.
        /// </summary>
        public static User MapUser(UserInfoReadModelDto source)
        {
            if (source == null)
                return null;

            var result = new User()
            {
                Id = source.Id,
                StaffId = source.StaffId,
                Name = source.Name,
                FirstName = source.FirstName,
                LastName = source.LastName,
                Title = source.Title,
                Email = source.Email,
                Phone = source.Phone,
                OfficePhone = source.OfficePhone,
                LastModified = UtcDateTimeResolver.Resolve(source.LastModified),
                Created = UtcDateTimeResolver.Resolve(source.Created),
                UserLastSeenTimestamp = UtcDateTimeResolver.Resolve(source.UserLastSeenTimestamp),
                StaffType = StaffType.User,
                DND = source.DND
            };

            return result;
        }

        /// <summary>
        /// Unlike the user-info overload, StaffType comes from StaffTypeHelper.ConvertDto, so
        /// directory entries keep their own type. LastModified and UserLastSeenTimestamp are not
        /// assigned here, so they keep whatever default User gives them.
        /// </summary>
        public static User MapUser(StaffDirectoryInfoReadModelDto source)
        {
            if (source == null)
                return null;

            var result = new User()
            {
                Id = source.Id,
                StaffId = source.StaffId,
                Name = source.Name,
                FirstName = source.FirstName,
                LastName = source.LastName,
                Title = source.Title,
                Email = source.Email,
                Phone = source.Phone,
                OfficePhone = source.OfficePhone,
                Created = UtcDateTimeResolver.Resolve(source.Created),
                StaffType = StaffTypeHelper.ConvertDto(source.StaffType),
                DND = source.DND
            };

            return result;
        }

        /// <summary>
        /// Copies a Staff back into a User with StaffType fixed to User. DND is not assigned, so
        /// the result keeps User's default for it.
        /// </summary>
        public static User MapUser(Staff source)
        {
            if (source == null) return null;
            return new User
            {
                Id = source.Id,
                StaffId = source.StaffId,
                Name = source.Name,
                FirstName = source.FirstName,
                LastName = source.LastName,
                Title = source.Title,
                Email = source.Email,
                Phone = source.Phone,
                OfficePhone = source.OfficePhone,
                LastModified = UtcDateTimeResolver.Resolve(source.LastModified),
                Created = UtcDateTimeResolver.Resolve(source.Created),
                UserLastSeenTimestamp = UtcDateTimeResolver.Resolve(source.UserLastSeenTimestamp),
                StaffType = StaffType.User
            };
        }

        /// <summary>
        /// Builds a patient-conversation recipient from a searchable recipient, including its team,
        /// role, sub-team and member collections. PrimaryKey is a fresh Guid string on each call,
        /// so mapping the same source twice gives two objects with different keys. The collections
        /// are assigned by reference, with no copy made here.
        /// </summary>
        public static RecipientForPatientConversation MapStaffForPatient(ConversationRecipientSearchable source)
        {
            if (source == null) return null;
            return new RecipientForPatientConversation
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                PrimaryKey = Guid.NewGuid().ToString(),
                StaffType = StaffTypeHelper.ConvertDto(source.StaffType),
                DND = source.DND,
                FirstName = source.FirstName,
                Roles = source.Roles,
                TeamId = source.TeamId,
                TeamMembers = source.TeamMembers,
                Teams = source.Teams,
                DirectoryFilteredUsers = source.DirectoryFilteredUsers,
                SubTeamName = source.SubTeamName,
                SubTeamCount = source.SubTeamCount,
                Members = source.Members,
                Type = source.Type,
                SubTeamMembers = source.SubTeamMembers,
                TagTeamsCount = source.TagTeamsCount
            };
        }

        /// <summary>
        /// Keeps the user's existing StaffType and sets Type to the literal "Recipient". Like the
        /// other recipient mappers, it gives the result a new random PrimaryKey on every call.
        /// </summary>
        public static RecipientForPatientConversation MapStaffForPatient(User source)
        {
            if (source == null) return null;
            return new RecipientForPatientConversation
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                PrimaryKey = Guid.NewGuid().ToString(),
                StaffType = source.StaffType,
                FirstName = source.FirstName,
                Type = "Recipient",
                DND = source.DND
            };
        }

        /// <summary>
        /// Staff carries no staff type, so StaffType is fixed to User. Type is set to "Recipient",
        /// and DND is left at its default.
        /// </summary>
        public static RecipientForPatientConversation MapStaffForPatient(Staff source)
        {
            if (source == null) return null;
            return new RecipientForPatientConversation
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                PrimaryKey = Guid.NewGuid().ToString(),
                StaffType = StaffType.User,
                FirstName = source.FirstName,
                Type = "Recipient"
            };
        }

        /// <summary>
        /// Copies DND from the read model, fixes StaffType to User and sets Type to "Recipient".
        /// PrimaryKey is not assigned in this overload.
        /// </summary>
        public static RecipientForPatientConversation MapStaffForPatient(UserInfoReadModelDto source)
        {
            if (source == null) return null;
            return new RecipientForPatientConversation
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                StaffType = StaffType.User,
                FirstName = source.FirstName,
                DND = source.DND,
                Type = "Recipient"
            };
        }

        /// <summary>
        /// There is no null guard, so the caller must pass a non-null userInfo. A null argument
        /// throws NullReferenceException on the first property read.
        /// </summary>
        public static RecipientForDirectMessageConversation MapUserInfoForRecipient(UserDirectoryInfo userInfo)
        {
            // StaffType is fixed to User. Role and team collections come straight from the
            // directory info, and PrimaryKey is a new Guid string on each call.
            return new RecipientForDirectMessageConversation
            {
                Id = userInfo.Id,
                Name = userInfo.Name,
                StaffId = userInfo.StaffId,
                Title = userInfo.Title,
                PrimaryKey = Guid.NewGuid().ToString(),
                StaffType = StaffType.User,
                UserRoles = userInfo.UserRoles,
                UserTeams = userInfo.UserTeams,
                DND = userInfo.DND
            };
        }

        /// <summary>
        /// Mirrors the patient-conversation overload for the same source type, field for field. It
        /// differs only in the target type, a direct-message recipient. PrimaryKey is again a new
        /// Guid per call.
        /// </summary>
        public static RecipientForDirectMessageConversation MapStaffForDirect(ConversationRecipientSearchable source)
        {
            if (source == null) return null;
            return new RecipientForDirectMessageConversation
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                PrimaryKey = Guid.NewGuid().ToString(),
                StaffType = StaffTypeHelper.ConvertDto(source.StaffType),
                DND = source.DND,
                FirstName = source.FirstName,
                Roles = source.Roles,
                TeamId = source.TeamId,
                TeamMembers = source.TeamMembers,
                Teams = source.Teams,
                DirectoryFilteredUsers = source.DirectoryFilteredUsers,
                SubTeamName = source.SubTeamName,
                SubTeamCount = source.SubTeamCount,
                Members = source.Members,
                Type = source.Type,
                SubTeamMembers = source.SubTeamMembers,
                TagTeamsCount = source.TagTeamsCount
            };
        }

        /// <summary>
        /// Only identity fields, StaffType and DND are carried over. FirstName and Type are not
        /// set, unlike in MapStaffForPatient(User).
        /// </summary>
        public static RecipientForDirectMessageConversation MapStaffForDirect(User source)
        {
            if (source == null) return null;
            return new RecipientForDirectMessageConversation
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                PrimaryKey = Guid.NewGuid().ToString(),
                StaffType = source.StaffType,
                DND = source.DND
            };
        }

        /// <summary>
        /// Staff has no staff type, so the result is marked User. DND stays at its default.
        /// </summary>
        public static RecipientForDirectMessageConversation MapStaffForDirect(Staff source)
        {
            if (source == null) return null;
            return new RecipientForDirectMessageConversation
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                PrimaryKey = Guid.NewGuid().ToString(),
                StaffType = StaffType.User,
            };
        }

        /// <summary>
        /// Builds a Staff from the user-info read model and runs the three timestamps through
        /// UtcDateTimeResolver. PrimaryKey is not set here, while the other MapStaff overloads
        /// derive it from Id.
        /// </summary>
        public static Staff MapStaff(UserInfoReadModelDto source)
        {
            if (source == null) return null;
            return new Staff
            {
                Created = UtcDateTimeResolver.Resolve(source.Created),
                Email = source.Email,
                FirstName = source.FirstName,
                Id = source.Id,
                LastModified = UtcDateTimeResolver.Resolve(source.LastModified),
                LastName = source.LastName,
                Name = source.Name,
                OfficePhone = source.OfficePhone,
                Phone = source.Phone,
                StaffId = source.StaffId,
                Title = source.Title,
                UserLastSeenTimestamp = UtcDateTimeResolver.Resolve(source.UserLastSeenTimestamp)
            };
        }

        /// <summary>
        /// PrimaryKey is Id.ToString(), so it is the same on every call for one user, unlike the
        /// random keys on recipients. The User's dates are run through UtcDateTimeResolver again on
        /// the way into Staff.
        /// </summary>
        public static Staff MapStaff(User source)
        {
            if (source == null) return null;
            return new Staff
            {
                Created = UtcDateTimeResolver.Resolve(source.Created),
                Email = source.Email,
                FirstName = source.FirstName,
                Id = source.Id,
                LastModified = UtcDateTimeResolver.Resolve(source.LastModified),
                LastName = source.LastName,
                Name = source.Name,
                OfficePhone = source.OfficePhone,
                Phone = source.Phone,
                StaffId = source.StaffId,
                Title = source.Title,
                UserLastSeenTimestamp = UtcDateTimeResolver.Resolve(source.UserLastSeenTimestamp),
                PrimaryKey = source.Id.ToString()
            };
        }

        /// <summary>
        /// Turns a recipient back into a Staff. The recipient's random PrimaryKey is dropped and
        /// replaced with Id.ToString(), so two recipients built from one person map to Staff
        /// objects with equal keys.
        /// </summary>
        public static Staff MapStaff(RecipientForPatientConversation source)
        {
            if (source == null) return null;
            return new Staff
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                PrimaryKey = source.Id.ToString(),
                FirstName = source.FirstName
            };
        }

        /// <summary>
        /// Same as the patient-recipient overload, but FirstName is not copied, so the Staff holds
        /// only Id, Name, StaffId, Title and the Id-based PrimaryKey.
        /// </summary>
        public static Staff MapStaff(RecipientForDirectMessageConversation source)
        {
            if (source == null) return null;
            return new Staff
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                PrimaryKey = source.Id.ToString()
            };
        }

        /// <summary>
        /// Builds a conversation member marked ParticipantType.InternalUser and keeps the
        /// recipient's DND flag.
        /// </summary>
        public static ConversationMember Map(RecipientForPatientConversation source)
        {
            if (source == null) return null;
            return new ConversationMember
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                DND = source.DND,
                ParticipantType = ParticipantType.InternalUser
            };
        }

        /// <summary>
        /// Also fixes ParticipantType to InternalUser. Staff supplies no DND value, so DND keeps
        /// ConversationMember's default.
        /// </summary>
        public static ConversationMember Map(Staff source)
        {
            if (source == null) return null;
            return new ConversationMember
            {
                Id = source.Id,
                Name = source.Name,
                StaffId = source.StaffId,
                Title = source.Title,
                ParticipantType = ParticipantType.InternalUser
            };
        }

        /// <summary>
        /// The command's UserId fills both UserId and OriginatingUserId, so the device token is
        /// registered as changed by the same user it belongs to.
        /// </summary>
        public static UpdateDeviceTokenCommandDto Map(RegisterDeviceCommand source)
        {
            if (source == null) return null;
            return new UpdateDeviceTokenCommandDto
            {
                DeviceId = source.DeviceId,
                DeviceName = source.DeviceName,
                DeviceToken = source.DeviceToken,
                UserId = source.UserId,
                OriginatingUserId = source.UserId
            };
        }

        /// <summary>
        /// Builds local preferences from the settings read model. Each of the three modality lists
        /// becomes an empty list when null; otherwise every entry goes through
        /// NotificationMethodResolver. TeamMembers becomes an empty List&lt;User&gt; when null.
        /// Otherwise it stays a deferred Select, so MapUser runs again each time the sequence is
        /// enumerated. DNDEndDate is resolved but DNDMinDate is copied unchanged.
        /// TimeAtTimeOfAPIHit records DateTime.Now, the local clock at the moment of mapping, not a
        /// server time.
        /// </summary>
        public static UserPreferences Map(UserSettingsReadmodelDto source)
        {
            if (source == null) return null;
            // ContactMethods and MessagePreference are built by their resolvers from the whole
            // DTO, not from a single field.
            return new UserPreferences
            {
                IsDelegateStaffDisabled = source.IsDelegateStaffDisabled,
                CanGetMelvidexNotifications = source.CanGetMelvidexNotification,
                ArchiveDays = source.ArchiveDays,
                ContactMethods = ContactMethodResolver.Resolve(source),
                FirstCallModalityPreferences = source.FirstCallModalityPreferences == null ? new List<NotificationMethod>() : source.FirstCallModalityPreferences.Select(a => NotificationMethodResolver.Resolve(a)).ToList(),
                IsPrimaryResponsibility = source.IsPrimaryResponsibility,
                MassNotifyModalityPreferences = source.MassNotifyModalityPreferences == null ? new List<NotificationMethod>() : source.MassNotifyModalityPreferences.Select(a => NotificationMethodResolver.Resolve(a)).ToList(),
                MessagePreference = MessagePreferenceResolver.Resolve(source),
                ReceiveDirectMessageAlerts = source.ReceiveDirectMessageAlerts,
                SecondCallModalityPreferences = source.SecondCallModalityPreferences == null ? new List<NotificationMethod>() : source.SecondCallModalityPreferences.Select(a => NotificationMethodResolver.Resolve(a)).ToList(),
                TeamMembers = source.TeamMembers != null ? source.TeamMembers.Select(a => MapUser(a)) : new List<User>(),
                UserId = source.UserId,
                DND = source.DND,
                DNDEndDate = (UtcDateTimeResolver.Resolve(source.DNDEndDate)),
                DNDMinDate = source.DNDMinDate,
                TimeAtTimeOfAPIHit = DateTime.Now
            };
        }

        /// <summary>
        /// Preconditions: MessagePreference must be non-null, and ContactMethods must be non-null
        /// and contain at least one entry each of type Email, Phone, Pager and OfficePhone. A
        /// missing type makes First throw InvalidOperationException, and if several share a type,
        /// only the first is sent. UserId also fills OriginatingUserId. DNDEndDate goes through
        /// LocalDateTimeResolver, while the inbound mapper used UtcDateTimeResolver.
        /// </summary>
        public static UpdateUserSettingsCommandDto Map(UserPreferences source)
        {
            if (source == null) return null;
            // With no delegated user, both delegate fields are sent as empty strings, not null.
            // IsCopied is true only when ReceivingOption equals Copy, so every other option maps
            // to false. Null modality lists become empty DTO lists, so the command always carries
            // three lists.
            return new UpdateUserSettingsCommandDto
            {
                ArchiveDays = source.ArchiveDays,
                DelegateToStaffId = source.MessagePreference.DelegatedUser != null ? source.MessagePreference.DelegatedUser.StaffId : "",
                DelegateToStaffName = source.MessagePreference.DelegatedUser != null ? source.MessagePreference.DelegatedUser.Name : "",
                FirstCallModalityPreferences = source.FirstCallModalityPreferences == null ? new List<NotificationMethodDto>() : source.FirstCallModalityPreferences.Select(a => NotificationMethodResolver.Resolve(a)).ToList(),
                IsCopied = source.MessagePreference.ReceivingOption == MessagePreference.ReceivingOptions.Copy,
                IsPrimaryResponsibility = source.IsPrimaryResponsibility,
                MassNotifyModalityPreferences = source.MassNotifyModalityPreferences == null ? new List<NotificationMethodDto>() : source.MassNotifyModalityPreferences.Select(a => NotificationMethodResolver.Resolve(a)).ToList(),
                ReceiveDirectMessageAlerts = source.ReceiveDirectMessageAlerts,
                SecondCallModalityPreferences = source.SecondCallModalityPreferences == null ? new List<NotificationMethodDto>() : source.SecondCallModalityPreferences.Select(a => NotificationMethodResolver.Resolve(a)).ToList(),
                UserId = source.UserId,
                OriginatingUserId = source.UserId,
                Email = source.ContactMethods.First(cm => cm.Type == ContactMethod.ContactMethodType.Email).Value,
                Phone = source.ContactMethods.First(cm => cm.Type == ContactMethod.ContactMethodType.Phone).Value,
                Pager = source.ContactMethods.First(cm => cm.Type == ContactMethod.ContactMethodType.Pager).Value,
                OfficePhone = source.ContactMethods.First(cm => cm.Type == ContactMethod.ContactMethodType.OfficePhone).Value,
                DND = source.DND,
                DNDEndDate = LocalDateTimeResolver.Resolve(source.DNDEndDate)
            };
        }

        /// <summary>
        /// Builds the view model's delegated user. Only Created goes through UtcDateTimeResolver.
        /// LastModified and UserLastSeenTimestamp are copied as they are.
        /// </summary>
        public static ManageMessageDeliveryPreferenceViewModel.DelegatedUser Map(User source)
        {
            if (source == null) return null;
            return new ManageMessageDeliveryPreferenceViewModel.DelegatedUser
            {
                Id = source.Id,
                StaffId = source.StaffId,
                Name = source.Name,
                FirstName = source.FirstName,
                LastName = source.LastName,
                Title = source.Title,
                Email = source.Email,
                Phone = source.Phone,
                OfficePhone = source.OfficePhone,
                LastModified = source.LastModified,
                Created = UtcDateTimeResolver.Resolve(source.Created),
                UserLastSeenTimestamp = source.UserLastSeenTimestamp,
                DND = source.DND
            };
        }

        /// <summary>
        /// Copies only the uncommitted alert count and the unread message count.
        /// </summary>
        public static UserBadgesCount Map(MelvidexBadgeCountReadModelDto source)
        {
            if (source == null) return null;
            return new UserBadgesCount
            {
                UncommittedAlertCount = source.UncommittedAlertCount,
                UnreadMessageCount = source.UnreadMessageCount,
            };
        }

        /// <summary>
        /// Copies the session's client id, content and user id one to one.
        /// </summary>
        public static UserSession Map(UserSessionReadModelDto source)
        {
            if (source == null)
                return null;

            return new UserSession
            {
                ClientSessionId = source.ClientSessionId,
                Content = source.Content,
                UserId = source.UserId,
            };
        }

        /// <summary>
        /// The session's UserId is sent as OriginatingUserId. This is the only user field the add
        /// command gets here.
        /// </summary>
        public static AddUserSessionCommandDto Map(UserSession source)
        {
            if (source == null)
                return null;

            return new AddUserSessionCommandDto
            {
                ClientSessionId = source.ClientSessionId,
                OriginatingUserId = source.UserId,
                Content = source.Content
            };
        }

        /// <summary>
        /// Category and each level go through PermissionResolver.Resolve. A null Levels list gives
        /// an empty list, so the model never holds a null list.
        /// </summary>
        public static UserPermissionModel Map(UserPermissionReadModelDto source)
        {
            if (source == null)
                return null;

            return new UserPermissionModel
            {
                Category = PermissionResolver.Resolve(source.Category),
                Levels = source.Levels == null ? new List<PermissionLevel>() : source.Levels.Select(a => PermissionResolver.Resolve(a)).ToList(),
                Name = source.Name
            };
        }
    }
}
