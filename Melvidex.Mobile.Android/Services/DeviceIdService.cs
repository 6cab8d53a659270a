/*
 * Supplies the unique device ID by reading the Android ID from secure settings through the
 * application's content resolver.
 */
using Android.App;
using Android.Provider;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Android.Services
{
    public class DeviceIdService : IUniqueDeviceId
    {
        public string UniqueDeviceId
        {
            get { return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);  }
        }
    }
}
