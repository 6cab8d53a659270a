/*
 * Listens for Firebase instance ID events and, when the FCM token is refreshed, publishes the new
 * token together with the device's Android ID as a FoundDeviceTokenEvent. The event publisher and
 * the logger are resolved from the Xamarin.Forms dependency container on every property access.
 * When Forms is not yet initialized, publishing is skipped and logging goes to a fallback logger.
 */
using Android.App;
using Android.Provider;
using Firebase.Iid;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Events;
using Xamarin.Forms;

namespace Melvidex.Mobile.Android.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseNotificationInstanceIdService
                            : FirebaseInstanceIdService
    {
        private const string TAG = "MyFirebaseIIDService";

        #region [ Public Methods ]

        // Logs the token before publishing it; a null or empty token is still logged but not
        // published.
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Logger.LogInfo($"OnTokenRefresh - Token refreshed - " + refreshedToken);
            SendRegistrationToServer(refreshedToken);
        }

        #endregion

        #region [ Properties ]

        private IEventPublisher EventPublisher
        {
            get
            {
                // The container comes from DependencyService, so publishing is impossible until
                // Forms has started; callers must handle the null this returns.
                if (!Forms.IsInitialized)
                {
                    Logger.LogDebug("Forms not inititalized. So cannot update device token.");
                    return null;
                }

                return MelvidexContainer.Resolve<IEventPublisher>();
            }
        }

        private IContainer MelvidexContainer
        {
            get
            {
                return Forms.IsInitialized ? DependencyService.Get<IContainer>() : null;
            }
        }

        private ILogService Logger
        {
            get
            {
                if (MelvidexContainer == null)
                {
                    // Falls back to a logger that needs no container, so logging from
                    // OnTokenRefresh works even before Forms starts.
                    return new RegistrationIntentService.NoContainerLogger();
                }

                return MelvidexContainer.Resolve<ILogService>();
            }
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Publishes the new FCM token together with the unique device id.
        /// </summary>
        /// <param name="token">The new token.</param>
        void SendRegistrationToServer(string token)
        {
            // The Android ID is read before the checks below, so it is looked up even when nothing
            // is published.
            string uniqueDeviceId = Settings.Secure.GetString(global::Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);

            // EventPublisher is evaluated again on the next access, which resolves it from the
            // container a second time.
            if (!string.IsNullOrEmpty(token) && EventPublisher != null)
            {
                var deviceTokenDetail = new DeviceTokenDetail();
                deviceTokenDetail.DeviceToken = token;
                deviceTokenDetail.UniqueDeviceId = uniqueDeviceId;

                EventPublisher.Publish<FoundDeviceTokenEvent, DeviceTokenDetail>(deviceTokenDetail);

            }
        }

        #endregion
    }
}
