/*
 * Login response holding tokens, the user id, app download links and versions, service URLs with
 * their API versions, the time zone, the default priority and the recipient cap.
 */
namespace Melvidex.Mobile.Models.Security
{
    public class LoginModel : IModel
    {
        /// <summary>
        /// The snake_case names match OAuth 2.0 token response members. expires_in is kept as a
        /// string, not a number.
        /// </summary>
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string expires_in { get; set; }
        public string refresh_token { get; set; }
        public string PinRequirement { get; set; }
        public System.Guid UserId { get; set; }
        public string AndroidDownloadUrl { get; set; }
        public string AndroidVersion { get; set; }
        public string IOSDownloadUrl { get; set; }
        public string IOSVersion { get; set; }
        public string MessagingUrl { get; set; }
        public string MassNotificationUrl { get; set; }
        /// <summary>
        /// API versions and their force values are strings, so they need parsing before any numeric
        /// comparison.
        /// </summary>
        public string MessagingApiVersion { get; set; }
        public string ForceMessagingApiVersion { get; set; }
        public string HandoffUrl { get; set; }
        public string HandoffApiVersion { get; set; }
        public string ForceHandoffApiVersion { get; set; }
        public string CurrentTimeZone { get; set; }
        public string DefaultMessagePriority { get; set; }
        public string CDNUrl { get; set; }
        public int MaxAllowedRecipient { get; set; }

        /// <summary>
        /// Lists only the token fields, the user id and the mobile download and version fields. The
        /// service URLs, API versions, time zone, priority, CDN URL and recipient limit are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            return $"[LoginModel: access_token={access_token}, token_type={token_type}, expires_in={expires_in}, refresh_token={refresh_token}, PinRequirement={PinRequirement}, UserId={UserId}, AndroidDownloadUrl={AndroidDownloadUrl}, AndroidVersion={AndroidVersion}, IOSDownloadUrl={IOSDownloadUrl}, IOSVersion={IOSVersion}]";
        }
    }
}
