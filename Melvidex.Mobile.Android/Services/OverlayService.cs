/*
 * Declares an Android service that cannot be bound and leaves start handling to the base Service.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Melvidex.Mobile.Contracts;
using Xamarin.Forms;

namespace Melvidex.Mobile.Android.Services
{
    public class OverlayService : Service
    {
        #region [ Public Methods ]

        /// <summary>
        /// Returning null means clients cannot bind to this service.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // Start requests get the base class's default result.
            return base.OnStartCommand(intent, flags, startId);
        }

        #endregion

        #region [ private Methods ]

        private void ShowCall()
        {
        }

        #endregion
    }
}
