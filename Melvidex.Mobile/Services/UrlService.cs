/*
 * Holds the server endpoints and API versions received at runtime and derives request URLs and
 * update checks from them. SetApiUrls fills the URLs and parses the version strings, ClearApiUrls
 * resets most of that state, and the computed properties compare the stored versions with
 * VersionService's app versions. The messaging URL and version are also copied into static members
 * so static code such as GetUserAvatar can use them, which means the last SetApiUrls or
 * ClearApiUrls call on any instance decides the static values.
 */
using System;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Services
{
    public class UrlService : IUrlService
    {
        private string _authenticationApiUrl;
        public string AuthenticationApiUrl { get => _authenticationApiUrl; set => _authenticationApiUrl = value; }

        public string MessagingApiUrl { get; private set; }
        public string MassNotificationApiUrl { get; set; }
		public int MessagingApiVersion { get; private set; }
		public static int MessagingApiVersionSTATIC { get; private set; }
		private int ForceMessagingApiVersion { get; set; }
		private static string GlobalMessagingApiUrl { get; set; }

		public string HandoffApiUrl { get; private set; }
		public int HandoffApiVersion { get; private set; }
		private int ForceHandoffApiVersion { get; set; }

		public static string WelneRaLicenseApiUrl = "http://licensing.example:6864";
		/// <summary>
		/// Uses the forced minimum versions: with ForceHandoffApiVersion 3 and AppHandoffVersion 2
		/// this is true, while equal values give false.
		/// </summary>
		public bool NeedsAppStoreUpdate => ForceHandoffApiVersion > VersionService.AppHandoffVersion || ForceMessagingApiVersion > VersionService.AppMessagingVersion;
		/// <summary>
		/// Same comparison as above but against the advertised versions, so a newer server version
		/// prompts a warning rather than requiring an update.
		/// </summary>
		public bool NeedsToWarnUserToUpdate => HandoffApiVersion > VersionService.AppHandoffVersion || MessagingApiVersion > VersionService.AppMessagingVersion;


        public void SetApiUrls(string messagingApiUrl, string messagingApiVersion, string massNotificationApiUrl, string forceMessagingApiVersion,
            string handoffApiUrl, string handoffApiVersion, string forceHandoffApiVersion)
        {
            MessagingApiUrl = messagingApiUrl;
            GlobalMessagingApiUrl = messagingApiUrl;
            HandoffApiUrl = handoffApiUrl;
            MassNotificationApiUrl = massNotificationApiUrl;

            // Any version string that does not parse, null included, is stored as 0.
            if (int.TryParse(messagingApiVersion, out var iVer))
            {
                MessagingApiVersion = iVer;
				MessagingApiVersionSTATIC = iVer;
			}
			else
			{
				MessagingApiVersionSTATIC = 0;
				MessagingApiVersion = 0;
			}

            if( int.TryParse( forceMessagingApiVersion, out iVer ) )
            {
                ForceMessagingApiVersion = iVer;
            }
            else
            {
                ForceMessagingApiVersion = 0;
            }

            if (int.TryParse(handoffApiVersion, out iVer))
            {
                HandoffApiVersion = iVer;
            }
            else
            {
                HandoffApiVersion = 0;
            }

            if (int.TryParse(forceHandoffApiVersion, out iVer))
            {
                ForceHandoffApiVersion = iVer;
            }
            else
            {
                ForceHandoffApiVersion = 0;
            }
        }

		/// <summary>
		/// Only the messaging and handoff URLs and versions are reset; the force versions and the
		/// mass notification URL keep their last values.
		/// </summary>
		public void ClearApiUrls()
		{
			MessagingApiUrl = null;
			GlobalMessagingApiUrl = null;
			MessagingApiVersion = 0;
			HandoffApiUrl = null;
			HandoffApiVersion = 0;
		}

        public string MelvidexServerStatusUrl => AuthenticationApiUrl + "api/status";
        public static string GoogleInternetCheckUrl = "https://www.google.com/generate_204";
		public string CustomerLogoUrl => MessagingApiUrl + "api/logo";
		public string TOSUrl => MessagingApiUrl + "api/wizard/tos";

		public static string GetUserAvatar(Guid id, int size)
		{
			// Reads the static copy set by SetApiUrls, so this works without an instance but
			// reflects the most recent call on any instance.
			return $"{GlobalMessagingApiUrl}/api/user/{id}/avatar?size={size}";
		}

    }
}
