/*
 * Declares a query for whether the operating system uses the Light or the Dark theme.
 */
namespace Melvidex.Mobile.Contracts
{
    public enum Theme { Light, Dark }

    public interface IEnvironment
    {
        Theme GetOperatingSystemTheme();
    }
}
