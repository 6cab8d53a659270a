using Android.App;
using Android.Content;
using Android.OS;

namespace Melvidex.Mobile.Android.Services
{
    [BroadcastReceiver]
    [IntentFilter(new string[] { Intent.ActionScreenOn, Intent.ActionScreenOff, Intent.ActionUserPresent })]
    public class OverlayBroadcastReceiver : BroadcastReceiver
    {
        // Runs on screen on, screen off and unlock, and each time restarts AudioPlatformService
        // rather than starting it only once.
        public override void OnReceive(Context context, Intent intent)
        {
            // Always stop the service, then restart (meaning: it's probably already running, and we need to restart it).
            context.StopService(new Intent(context, typeof(AudioPlatformService)));
            context.StartService(new Intent(context, typeof(AudioPlatformService)));
        }
    }
}
