/*
 * Collapses the SignalR client's connection states into the app's HubConnectionStatus values.
 */
namespace Melvidex.Mobile.Bootstraper.ObjectMappers.TypeConverters
{
    using Models.Enum;
    using ConnectionState = Microsoft.AspNet.SignalR.Client.ConnectionState;

    public static class ConnectionStateConverter
    {
        public static HubConnectionStatus Convert(ConnectionState source)
        {
            switch (source)
            {
                case ConnectionState.Connected:
                    return HubConnectionStatus.Connected;
                case ConnectionState.Disconnected:
                    return HubConnectionStatus.Disconnected;
                // Connecting and Reconnecting both map to Connecting, so callers can't tell a
                // first attempt from a recovery.
                case ConnectionState.Connecting:
                case ConnectionState.Reconnecting:
                    return HubConnectionStatus.Connecting;
                // Any other value, including undefined enum values, is treated as Disconnected.
                default:
                    return HubConnectionStatus.Disconnected;
            }
        }
    }
}
