/*
 * Declares platform display helpers for the OS version, dp-to-pixel conversion, scale and screen
 * size in dp, plus opening the app store.
 */
namespace Melvidex.Mobile.Contracts
{
    public interface IPlatformService
    {
        string OSVersion { get; }
        int PlatformizePixels(int dp);
		int ConvertDPToPixels(int dp);
		double Scale();
        void OpenAppStore();
        int ScreenWidthDP { get; }
		int ScreenHeightDP { get; }
    }
}
