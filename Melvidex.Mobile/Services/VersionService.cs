/*
 * Holds integer version numbers for the handoff and messaging features, both currently 4.
 */
namespace Melvidex.Mobile.Services
{
    public static class VersionService
    {
        public const int AppHandoffVersion = 4;

        public const int AppMessagingVersion = 4;
    }
}
