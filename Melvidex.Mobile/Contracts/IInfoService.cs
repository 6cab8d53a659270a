/*
 * Declares read-only device and app facts: a device identifier, the package name, the version name
 * and code, the screen dimensions and an IsLollipop flag.
 */
namespace Melvidex.Mobile.Contracts
{
    public interface IInfoService
    {
        string DeviceId { get; }
        string PackageName { get; }
        string AppVersionName { get; }
        int AppVersionCode { get; }
        double DeviceScreenWidth { get; }
        double DeviceScreenHeight { get; }
        bool IsLollipop { get; }
    }
}
