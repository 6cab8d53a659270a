/*
 * Exposes five read-only static string settings, with Android and iOS values kept in separate
 * properties; each getter returns a fixed literal, so every read gives the same text and none can
 * be assigned.
 */
namespace Melvidex.Mobile.Models
{
    public static class ApplicationSettings
    {
        public static string AzureMobileAndroidApiKey => "YOUR_AZURE_MOBILE_ANDROID_APP_SECRET";

        public static string AzureMobileIOSApiKey => "YOUR_AZURE_MOBILE_IOS_APP_SECRET";

        public static string FlurryAndroidApiKey => "YOUR_FLURRY_ANDROID_API_KEY";

        public static string FlurryIOSApiKey => "YOUR_FLURRY_IOS_API_KEY";

        public static string GoogleProjectNumber => "YOUR_GOOGLE_PROJECT_NUMBER";
    }
}
