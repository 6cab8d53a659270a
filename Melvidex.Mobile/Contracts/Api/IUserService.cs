/*
 * Declares the async calls about the signed-in user: identity and disabled check, permissions,
 * device registration, version, preferences and their updates, conversation recipients, badge
 * counts, a stored session string, and logout. Writes return ApiResult. Some reads return models
 * directly, and some return ApiResult-wrapped models.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.User;

namespace Melvidex.Mobile.Contracts.Api
{
    public interface IUserService
    {
        /// <summary>
        /// These two wrap their value in ApiResult&lt;T&gt;, unlike the other reads, so a failure
        /// can be told apart from an empty value.
        /// </summary>
        Task<ApiResult<UserInfo>> GetUserInfo();
        Task<ApiResult<bool>> CheckIfUserIsDisabled();
        Task<IEnumerable<UserPermissionModel>> GetUserPermissions();
        Task<ApiResult> RegisterDevice();
        Task<ApiResult> DeregisterDevice();
        Task<MobileVersionInfo> GetVersion();
        Task<UserPreferences> GetPreferences();
        Task<ApiResult> UpdateDirectMessageNotificationPreference(bool received);
        /// <summary>
        /// endDateTime is nullable, so Do Not Disturb can be set with or without an end time.
        /// </summary>
        Task<ApiResult> UpdateDNDPreference(bool dndOn, DateTime? endDateTime);
        Task<ApiResult> UpdateArchiveDaysPreference(int days);
        Task<ApiResult> UpdateMessagePreference(MessagePreference messagePreference);
        /// <summary>
        /// The list order is the preference itself, so callers must send the methods in the order
        /// they want them used.
        /// </summary>
        Task<ApiResult> UpdateSecondCallOrderPreference(List<NotificationMethod> secondCallOrders);
        Task<ApiResult> UpdateMassNotificationOrderPreference(List<NotificationMethod> massNotificationOrder);
        Task<ApiResult> UpdateContactInfoPreferences(List<ContactMethod> contactMethods);
        Task<IEnumerable<RecipientForPatientConversation>> GetRecipientsForPatientConversation(string filter, Guid patientId);
        Task<IEnumerable<RecipientForDirectMessageConversation>> GetRecipientsForDirectMessagesConversation(string filter);
        Task<UserBadgesCount> GetBadgeCount();
        /// <summary>
        /// Together with SaveUserSession, this stores and returns the session as an opaque string.
        /// </summary>
        Task<string> RetrieveUserSession();
        Task<ApiResult> SaveUserSession(string content);
        Task<ApiResult> LogoutUser(string deviceId);
    }
}
