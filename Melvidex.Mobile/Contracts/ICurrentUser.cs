/*
 * Declares the signed-in user's state shared across the app: identity, per-service API base URLs,
 * tokens, PIN, device, licenses, permissions, preferences and version data. Most identity and role
 * values have setters. Tokens, the PIN, the version limits and the disabled flag have only getters
 * here; the Set, Delete and Logout methods are the interface's means of changing them. Values
 * taken from a push notification (conversation, message type, caller and voice-only flag) sit
 * beside the Clear methods for the conversation and the caller. OnAccessTokenSet delivers
 * AccessTokenEventArgs to its subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Models.Security;
using Melvidex.Mobile.Models.User;
using Melvidex.Mobile.Services.SignalR;

namespace Melvidex.Mobile.Contracts
{
	public interface ICurrentUser
	{
		bool IsTokenGenerated { get; set; }
		Guid UserId { get; set; }
		string StaffId { get; set; }
		string Name { get; set; }
		string AuthenticationApiUrl { get; set; }
		string HandoffApiUrl { get; set; }
		string MessagingApiUrl { get; set; }
		string MassNotificationApiUrl { get; set; }

		/// <summary>
		/// Returns a Task, so a caller can await any refresh before reading AccessToken or
		/// AccessTokenExpirationDate.
		/// </summary>
		Task RefreshCredentialsIfExpired();

		string AccessToken { get; }
		string RefreshToken { get; }

		DateTime AccessTokenExpirationDate { get; }

		bool IsPinRequired { get; }
		UserPin UserPin { get; }
		DeviceInfo Device { get; }

		void SetAuthorizationInfo(LoginModel loginModel);
		void SetMobileVersionInfo(MobileVersionInfo mobileVersionInfo);
		void SetLicenses(List<LicenseType> list);

		void SetCurrentUserPin(string pin);
		void DeleteCurrentUserPin();
		void Logout();

		Task<HydrateSessionResponse> TryHydrateSession();

		Guid ConversationIdFromPushNotification { get; set; }
		MessageType MessageTypeFromPushNotification { get; set; }
		UserInCall UserCallFromPushNotification { get; set; }
		bool VoiceOnlyFromPushNotification { get; set; }

		void ClearConversationIdFromPushNotification();
		void ClearCallUserFromPushNotification();

		string LastLogOnUsername { get; }
		void SetLastLogOnUsername(string username);
		void SetIsUserDisabled(bool isUserDisabled);

		UserPreferences Preferences { get; set; }
		List<LicenseType> Licenses { get; set; }

		/// <summary>
		/// SoftwareVersion is settable, while LatestVersion, MinimumVersion and AppDownloadUrl have
		/// only getters; SetMobileVersionInfo is the member here that accepts a MobileVersionInfo.
		/// </summary>
		System.Version SoftwareVersion { get; set; }
		System.Version LatestVersion { get; }
		System.Version MinimumVersion { get; }
		string AppDownloadUrl { get; }
		bool HasLicense(LicenseType type);
		bool IsSuperAdmin { get; set; }
		bool IsTeamManagerAdmin { get; set; }
		bool IsCareTeamAdmin { get; set; }
		int BadgeCount { get; set; }
		bool NeedsToShowWizard { get; set; }
		event EventHandler<AccessTokenEventArgs> OnAccessTokenSet;
		IEnumerable<UserPermissionModel> Permissions { get; set; }
		string CurrentTimeZone { get; set; }
		string DefaultMessagePriority { get; set; }
		bool IsUserDisabled { get; }
		bool IsCallComingFromPushNotification { get; set; }
		string CDNUrl { get; set; }
		int MaxAllowedRecipient { get; set; }
	}
}
