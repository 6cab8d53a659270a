/*
 * Carries the current version, minimum version and download URL strings for the Android and iOS
 * apps, one of each per platform.
 */
namespace Melvidex.Mobile.Models.User
{
    public class MobileVersionInfo
    {
        public string AndroidVersion { get; set; }
        public string IOSVersion { get; set; }
        public string AndroidDownloadUrl { get; set; }
        public string IOSDownloadUrl { get; set; }
        public string AndroidMinVersion { get; set; }
        public string IOSMinVersion { get; set; }
    }
}
