	/*
	 * Receives Firebase Cloud Messaging messages as an Android service and hands each one to
	 * RegistrationIntentService.HandleNotification, together with a logger and a navigation
	 * service. Both are looked up from the Xamarin.Forms dependency container on every access.
	 * Before Forms is initialized the container is null. In that case logging falls back to a
	 * NoContainerLogger and navigation is passed as null.
	 */
	using Android.App;
using Android.Content;
using Android.Media;
using Melvidex.Mobile.Contracts;
using Android.OS;
using Xamarin.Forms;
using Firebase.Messaging;

namespace Melvidex.Mobile.Android.Services
{
    /// <summary>
    /// The MESSAGING_EVENT intent filter is what routes incoming Firebase messages to this service.
    /// </summary>
    [Service]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class FirebaseNotificationMessagingService : FirebaseMessagingService
	{
        private const string TAG = "welnera.melvidex.messaging.android.GOT_PUSH";

        #region [ Properties ]

        private IContainer MelvidexContainer
        {
            get
            {
                if (!Forms.IsInitialized)
                {
                    return null;
                }

                return DependencyService.Get<IContainer>();
            }
        }

        private ILogService Logger
        {
            get
            {
                if (MelvidexContainer == null)
                {
                    return new RegistrationIntentService.NoContainerLogger();
                }

                return MelvidexContainer.Resolve<ILogService>();
            }
        }

        // Unlike Logger, this has no fallback, so HandleNotification gets null until Forms is
        // initialized.
        private INavigationService _navigationService
        {
            get
            {
                if (MelvidexContainer == null)
                {
                    return null;
                }

                return MelvidexContainer.Resolve<INavigationService>();
            }
        }

        #endregion

        #region [ Events ]

		public override void OnMessageReceived(RemoteMessage message)
		{
            Logger.LogInfo("OnMessageReceived - FCM Message received.");
            RegistrationIntentService.HandleNotification(this, message, Logger, false, _navigationService);
		}

        #endregion
	}



}
