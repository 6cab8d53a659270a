/*
 * Wraps the messaging API's user endpoints for the mobile client. Each public method builds a
 * relative URL or a JSON payload and sends it through the Get, GetList, Post, Put or Delete
 * helpers inherited from ApiServiceBase. Returned DTOs are mapped to app models through
 * UserProfile. Device token registration reads identity from CurrentUser.Device, while stored
 * sessions use the id from IDeviceInfoProvider. Every preference update edits the object from
 * CurrentUser.Preferences and sends the whole object through SavePreference, and both recipient
 * searches share one URL builder that switches query shape on the API version reported by
 * IUrlService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using WelneRa.Api.Contract.Commands;
using WelneRa.Api.Contract.Models;
using Newtonsoft.Json;
using Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Contracts.Api;
using Melvidex.Mobile.Contracts.Http;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Commands;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Services.Api
{
    public class UserService : ApiServiceBase, IUserService
    {
        private readonly IDeviceInfoProvider _deviceInfoProvider;
        private readonly ILogService _logService;
        private readonly IUrlService _urlService;
        /// <summary>
        /// Page size for recipient searches; both URL shapes send it as $top, so at most 25
        /// recipients come back per search.
        /// </summary>
        private const int StaffCount = 25;

        public UserService(IMessagingApiHttpClient messagingApiHttpClient, ICurrentUser currentUser, IDeviceInfoProvider deviceInfoProvider, ILogService logService, IUrlService urlService) : base(messagingApiHttpClient, currentUser)
        {
            _deviceInfoProvider = deviceInfoProvider;
            _logService = logService;
            _urlService = urlService;
        }

        public async Task<ApiResult<UserInfo>> GetUserInfo()
        {
            var results = await Get<UserInfo>("api/me");
            return results;
        }

        public async Task<ApiResult<bool>> CheckIfUserIsDisabled()
        {
            var result = await Get("api/me/isUserDisabled");
            return new ApiResult<bool> { Data = result.Data };
        }


        public async Task<IEnumerable<UserPermissionModel>> GetUserPermissions()
        {
            var results = await GetList<UserPermissionReadModelDto>("api/me/permissions");

            // Missing data yields an empty list rather than null; otherwise each DTO is mapped and
            // the list is materialized before returning.
            return results.Data != null ? results.Data.Select(a => UserProfile.Map(a)).ToList() :
                new List<UserPermissionModel>();
        }

        public async Task<ApiResult> RegisterDevice()
        {
            var command = new RegisterDeviceCommand
            {
                DeviceToken = CurrentUser.Device.Token,
                DeviceName = CurrentUser.Device.Name,
                DeviceId = CurrentUser.Device.Id,
                UserId = CurrentUser.UserId
            };

            // Device ID needs to be stored on the backend. In iOS this value is always the same moving
            //  forward as there is no way to "uninstall the device". Android needs to come with its own
            //  solution for this.
            command.DeviceId = CurrentUser.Device.Token;

            // The full serialized payload, including the device token, is logged at info level
            // before the request is sent.
            var payload = Serialize(UserProfile.Map(command));
            _logService.LogInfo("Device Register payload - " + payload);

            var uri = "api/devicetoken";
            try
            {
                var result = await Post(uri, payload);
                return result;
            }
            catch (Exception e)
            {
                _logService.LogFatal($"Uri: {uri}", e);
                throw;
            }
        }

        public async Task<ApiResult> DeregisterDevice()
        {
            var token = CurrentUser.Device.Token;
            // The token is the key in the URL, which matches RegisterDevice, where the token is
            // also sent as DeviceId.
            var uri = $"api/devicetoken/{token}";
            try
            {
                var result = await Delete(uri);
                // An error carried in the result is only logged and the result is still returned.
                // IsTokenGenerated is cleared only when no exception is reported, so a failed
                // deregistration leaves the flag as it was.
                if (result.Exception != null)
                {
                    _logService.LogError($"DeregisterDevice() {result.Exception}");
                }
                else
                {
                    CurrentUser.IsTokenGenerated = false;
                }

                return result;
            }
            catch (Exception e)
            {
                _logService.LogFatal($"Uri: {uri}", e);
                throw;
            }
        }      

        public async Task<MobileVersionInfo> GetVersion()
        {
            var result = await Get<MobileVersionInfo>("api/status");
            // The null-conditional tolerates a null result as well as null data, returning null in
            // both cases.
            return result?.Data;
        }

        public async Task<UserPreferences> GetPreferences()
        {
            var result = await Get<UserSettingsReadmodelDto>("api/usersettings");

            // Null is returned instead of an empty preferences object when the server sends no
            // settings.
            if (result.Data == null)
            {
                return null;
            }

            return UserProfile.Map(result.Data);
        }

        /// <summary>
        /// Sends the entire preferences object, so each Update method below resends every other
        /// preference unchanged along with the one field it set.
        /// </summary>
        private async Task<ApiResult> SavePreference(UserPreferences preferences)
        {
            var payload = Serialize(UserProfile.Map(preferences));
            payload = FixDNDDateTimeZone(payload, preferences.DNDEndDate);
            return await Put("api/usersettings/preferences", payload);
        }

        /// <summary>
        /// Replaces DNDEndDate in the serialized JSON with invariant-culture text: month/day/year,
        /// then 24-hour time with no offset. For example, an end time of 9:05 PM gets 21:05:00 as
        /// its time part. A null date returns the payload untouched; otherwise the JSON is parsed,
        /// the property is set and the result is re-serialized indented.
        /// </summary>
        private string FixDNDDateTimeZone(string payload, DateTime? dNDEndDate)
        {
            if (dNDEndDate == null || dNDEndDate == null)
            {
                return payload;
            }

            dynamic jsonAsDyanmic = JsonConvert.DeserializeObject(payload);
            jsonAsDyanmic["DNDEndDate"] = dNDEndDate.Value.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            var json = JsonConvert.SerializeObject(jsonAsDyanmic, Formatting.Indented);
            return json;

        }

        public async Task<ApiResult> UpdateDirectMessageNotificationPreference(bool received)
        {
            // Each Update method follows the same order: set one field on the object from
            // CurrentUser.Preferences, then save. The field is set before the request and is not
            // restored if the save fails.
            var preferences = CurrentUser.Preferences;
            preferences.ReceiveDirectMessageAlerts = received;
            return await SavePreference(preferences);
        }

        public async Task<ApiResult> UpdateDNDPreference(bool dndOn, DateTime? endDateTime)
        {

            var preferences = CurrentUser.Preferences;
            preferences.DND = dndOn;
            // A null end time is passed through, and SavePreference then leaves DNDEndDate exactly
            // as the mapper serialized it.
            preferences.DNDEndDate = endDateTime;
            return await SavePreference(preferences);
        }

        public async Task<ApiResult> UpdateArchiveDaysPreference(int days)
        {
            var preferences = CurrentUser.Preferences;
            preferences.ArchiveDays = days;
            return await SavePreference(preferences);
        }

        public async Task<ApiResult> UpdateMessagePreference(MessagePreference messagePreference)
        {
            var preferences = CurrentUser.Preferences;
            preferences.MessagePreference = messagePreference;
            return await SavePreference(preferences);
        }

        public async Task<ApiResult> UpdateSecondCallOrderPreference(List<Models.Enum.NotificationMethod> secondCallOrders)
        {
            var preferences = CurrentUser.Preferences;
            preferences.SecondCallModalityPreferences = secondCallOrders;
            return await SavePreference(preferences);
        }

        public async Task<ApiResult> UpdateMassNotificationOrderPreference(List<Models.Enum.NotificationMethod> massNotificationOrder)
        {
            var preferences = CurrentUser.Preferences;
            preferences.MassNotifyModalityPreferences = massNotificationOrder;
            return await SavePreference(preferences);
        }

        public async Task<ApiResult> UpdateContactInfoPreferences(List<ContactMethod> contactMethods)
        {
            var preferences = CurrentUser.Preferences;
            preferences.ContactMethods = contactMethods;
            return await SavePreference(preferences);
        }

        /// <summary>
        /// Builds the recipient search URL. APIs below version 4 use staffForConversation and match
        /// the filter against Name. Version 4 and later use conversationRecipients, match the
        /// filter against Hash, and always exclude entries whose StaffType is Patient.
        /// </summary>
        private string GetRecipientsForConversationUrl(bool isPatientConversation, string filter, Guid? patientId = null)
        {
            if (_urlService.MessagingApiVersion < 4)
            {
                var url = $"api/directory/staffForConversation?isPatientConversation={isPatientConversation}";

                if (isPatientConversation)
                {
                    // The patient id is appended only for patient conversations; direct-message
                    // searches pass no id.
                    url += $"&patientId={patientId}";
                }

                url += $"&$select=Id,Name,Title,AvatarUrl,StaffId";
                url += $"&$top={StaffCount}";
                url += $"&$orderby=FrequentContactSortOrder, Name";
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    filter = filter.ToLowerInvariant();
                    // The filter is lowercased and its single quotes are doubled for the quoted
                    // literal. For example, O'Neil becomes o''neil, giving indexof(tolower(Name),
                    // 'o''neil') gt -1.
                    url += $"&$filter=indexof(tolower(Name), '{filter.Replace("'", "''")}') gt -1";
                }

                return url;
            }
            else
            {
                // Every parameter is appended with a leading '&', so the first one follows '?&'.
                var newUrl = $"api/directory/conversationRecipients?";

                if (isPatientConversation)
                {
                    newUrl += $"&patientId={patientId}";
                }

                newUrl += $"&$top={StaffCount}";

                if (!string.IsNullOrWhiteSpace(filter))
                {
                    filter = filter.ToLowerInvariant();
                    // The lowercased filter is sent raw as query and, with quotes doubled, inside
                    // $filter, and the patient exclusion is joined to it with 'and'.
                    newUrl += $"&query={filter}";
                    newUrl += $"&$filter=indexof(tolower(Hash), '{filter.Replace("'", "''")}') gt -1";
                    newUrl += $" and StaffType ne 'Patient'";
                }
                else
                {
                    // Without a filter, the patient exclusion is the only $filter condition.
                    newUrl += $"&$filter=StaffType ne 'Patient'";
                }

                newUrl += "&$orderby=SortOrder, FrequentContactSortOrder desc, Name";
                newUrl += $"&$select=Id,Name,Roles,Title,AvatarUrl,FirstName,LastName,FrequentContactSortOrder,Phone,DND,DNDEndDate,StaffId,StaffType,Type,DirectoryFilteredUsers,Roles,Teams,TagTeamsCount,SubTeamCount,TeamMembers,Members,SubTeamMembers,Hash";
                newUrl += "&$expand=Roles,DirectoryFilteredUsers,TeamMembers,Teams,Members,SubTeamMembers";

                return newUrl;
            }
        }

        public async Task<IEnumerable<RecipientForPatientConversation>> GetRecipientsForPatientConversation(string filter, Guid patientId)
        {
            var url = GetRecipientsForConversationUrl(true, filter, patientId);
            var results = await GetList<ConversationRecipientSearchable>(url);

            // A null Data gives an empty list; otherwise each searchable recipient is mapped to
            // the patient-conversation model.
            return results.Data != null
                    ? results.Data.Select(a => UserProfile.MapStaffForPatient(a)).ToList()
                    : new List<RecipientForPatientConversation>();
        }

        public async Task<IEnumerable<RecipientForDirectMessageConversation>> GetRecipientsForDirectMessagesConversation(string filter)
        {
            var url = GetRecipientsForConversationUrl(false, filter);
            var results = await GetList<ConversationRecipientSearchable>(url);

            return results.Data != null
                ? results.Data.Select(a => UserProfile.MapStaffForDirect(a)).ToList()
                : new List<RecipientForDirectMessageConversation>();
        }

        public async Task<UserBadgesCount> GetBadgeCount()
        {
            var result = await Get<MelvidexBadgeCountReadModelDto>($"api/badge");
            // Null comes back when the server sends no badge data, so callers must handle a
            // missing count.
            return result.Data != null ? UserProfile.Map(result.Data) : null;
        }

        public async Task<string> RetrieveUserSession()
        {

            // The session is keyed by user id and the IDeviceInfoProvider device id, the same pair
            // SaveUserSession posts, so a saved session is read back on the same device.
            var result = await Get<UserSessionReadModelDto>($"api/user/{CurrentUser.UserId}/session/{_deviceInfoProvider.GetDeviceInfo().Id}");
            return result.Data != null ? UserProfile.Map(result.Data).Content : null;
        }

        public async Task<ApiResult> LogoutUser(string deviceId)
        {
            // The caller's device id is used as given, not the one from CurrentUser or
            // IDeviceInfoProvider.
            var result = await Get<ApiResult>($"api/logout/{deviceId}");
            return result;
        }

        public async Task<ApiResult> SaveUserSession(string content)
        {
            // With no messaging API URL configured, no request is made and null is returned, so
            // callers must accept a null result.
            if (string.IsNullOrWhiteSpace(_urlService.MessagingApiUrl))
            {
                return null;
            }

            var session = new UserSession
            {
                ClientSessionId = _deviceInfoProvider.GetDeviceInfo().Id,
                UserId = CurrentUser.UserId,
                Content = content
            };
            var payload = Serialize(UserProfile.Map(session));

            var uri = $"api/user/{CurrentUser.UserId}/session";
            try
            {
                var result = await Post(uri, payload);
                return result;
            }
            catch (Exception e)
            {
                // Post failures are logged as fatal with the URI and rethrown.
                _logService.LogFatal($"Uri: {uri}", e);
                throw;
            }
        }
    }
}
