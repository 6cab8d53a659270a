/*
 * Declares the endpoint and version settings. AuthenticationApiUrl is settable directly. The
 * messaging and handoff URLs and versions are read-only; SetApiUrls supplies them together as
 * strings, although the versions are exposed as ints. The interface also exposes update flags and
 * the status, logo and terms URLs.
 */
namespace Melvidex.Mobile.Contracts
{
    public interface IUrlService
    {
        string AuthenticationApiUrl { get; set; }
		string MessagingApiUrl { get; }
		int MessagingApiVersion { get; }
		string HandoffApiUrl { get; }
		int HandoffApiVersion { get; }

		void SetApiUrls(string messagingApiUrl, string messagingApiVersion, string massNotificationApiUrl,
			string futureMessagingApiVersion, string handoffApiUrl, string handoffApiVersion,
			string futureHandoffApiVersion);
		void ClearApiUrls();

        bool NeedsAppStoreUpdate { get; }

        bool NeedsToWarnUserToUpdate { get; }
		string MelvidexServerStatusUrl { get; }
        string CustomerLogoUrl { get; }
        string TOSUrl { get; }
    }
}
