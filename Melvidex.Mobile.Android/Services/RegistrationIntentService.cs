/*
 * Turns incoming Firebase push messages into either in-app alerts or Android system notifications,
 * and also hosts a job-service work handler and a fallback logger. The static HandleNotification
 * entry point starts HandleNotificationAsync, which reads the payload's "type" key, maps it to a
 * NotificationType and runs one branch per type. Most branches first try to show the alert inside
 * the app through INavigationService. Only when that is skipped or throws do they build a
 * Notification with icon, lights, vibration, sound and, on Android 8.0 and later, a notification
 * channel. Notification ids and pending-intent request codes come from static counters and a
 * static conversation-to-id map shared by every call. The event publisher used for disabled users
 * is a static field set by the constructor, so an instance must exist before that branch runs.
 */
using Android.App;
using Android.Content;
using ByteSmith.WindowsAzure.Messaging;
using System.Collections.Generic;

using Melvidex.Mobile.Contracts;
using Xamarin.Forms;
using System.Text;
using Android.Media;
using System;
using Melvidex.Mobile.Models.Enum;
using Android.Graphics;
using Melvidex.Mobile.Views.CustomRenderers;
using System.Net.NetworkInformation;
using Melvidex.Mobile.Pages;
using Android.Util;
using Melvidex.Mobile.Models.Events;
using Firebase.Messaging;
using Melvidex.Mobile.ViewModels;
using System.Threading.Tasks;
using Android.Support.V4.App;

namespace Melvidex.Mobile.Android.Services
{
    /// <summary>
    /// Android background service derived from JobIntentService; its static members hold the
    /// notification state that HandleNotificationAsync uses, while its instance members reach app
    /// services through the Xamarin.Forms dependency container.
    /// </summary>
    [Service]
    internal class RegistrationIntentService : global::Android.Support.V4.App.JobIntentService
    {
        /// <summary>
        /// Public to read, private to write; starts as null until this class assigns it.
        /// </summary>
        public static string RegistrationId { get; private set; } = null;

        private NotificationHub Hub { get; set; }

        public const string GOT_PUSH_INTENT_TAG = "welnera.melvidex.messaging.android.GOT_PUSH";

        /// <summary>
        /// Static so the static notification handler can publish events; every constructed instance
        /// overwrites it with its own publisher.
        /// </summary>
        private static IEventPublisher _eventPublisher;

        /// <summary>
        /// Returns null before Xamarin.Forms is initialized, so callers can tell a process with no
        /// container yet from a running app. Each read queries DependencyService again instead of
        /// caching the result.
        /// </summary>
        private IContainer MelvidexContainer
        {
            get
            {
                if (!Xamarin.Forms.Forms.IsInitialized)
                {
                    return null;
                }

                return Xamarin.Forms.DependencyService.Get<IContainer>();
            }
        }

        /// <summary>
        /// Falls back to a new NoContainerLogger, which writes straight to the Android log,
        /// whenever the container is unavailable; otherwise it resolves the app's ILogService on
        /// every access.
        /// </summary>
        private ILogService Logger
        {
            get
            {
                if (MelvidexContainer == null)
                {
                    return new NoContainerLogger();
                }

                return MelvidexContainer.Resolve<ILogService>();
            }
        }

        /// <summary>
        /// Yields null when the container is unavailable; the notification handler treats a null
        /// navigation service as a reason to skip in-app alerts and post a system notification
        /// instead.
        /// </summary>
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

        /// <summary>
        /// Stores the publisher in the static field, so the one from the most recently built
        /// instance is the one HandleNotificationAsync uses.
        /// </summary>
        public RegistrationIntentService(IEventPublisher eventPublisher)
        {
            _eventPublisher = eventPublisher;
        }

        /// <summary>
        /// Synchronous entry point: it starts the async handler and returns without awaiting it, so
        /// the caller does not wait for in-app alerts or notifications to be posted. The handler
        /// catches its own exceptions.
        /// </summary>
        public static void HandleNotification(Context context, RemoteMessage message, ILogService logger, bool isForeground, INavigationService navigationService)
        {
            HandleNotificationAsync(context, message, logger, isForeground, navigationService);
        }

        private static async Task HandleNotificationAsync(Context context, RemoteMessage message, ILogService logger, bool isForeground, INavigationService navigationService)
        {
            // Everything below sits in one try, so a bad payload such as a malformed Guid ends in
            // the console write at the bottom instead of escaping the task.
            try
            {
                logger.LogInfo($"GCM Message Received");
                logger.LogDebug($"GCM Message Received! {message}");
                // Written through Android's Log directly, so this line appears even when the
                // injected logger filters messages.
                Log.Warn("MELVIDEX-NOTIFICATIONS", $"isForeground {isForeground}");

                // Stays "default" unless a branch picks another channel id before posting.
                string notificationChannelId = "default";
                string contentTitle = "MELVIDEX";

                Intent uiIntent = null;

                // When Xamarin.Forms is already initialized the UI is up, so a tap goes straight
                // to MainActivity; otherwise the tap starts SplashActivity.
                if (Xamarin.Forms.Forms.IsInitialized)
                {
                    uiIntent = new Intent(context, typeof(MainActivity));
                }
                else
                {
                    uiIntent = new Intent(context, typeof(SplashActivity));
                }

                // ClearTop with SingleTop brings an existing activity instance to the front and
                // delivers the intent to it instead of stacking a new copy; IncludeStoppedPackages
                // lets the intent reach the app even when it is in a stopped state.
                uiIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop | ActivityFlags.IncludeStoppedPackages);

                var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                string notificationTypeString = message.Data["type"];
                string msg = message.Data["msg"];
                // The message text serves both as the notification body and as in-app text; a
                // missing msg value falls back to a fixed string.
                string contentText = msg ?? "Melvidex";

                // Without a type the payload cannot be routed, so it is logged with its full
                // key/value dump and dropped.
                if (string.IsNullOrEmpty(notificationTypeString))
                {
                    logger.LogError($"ReceivedRemoteNotification() notificationTypeString IsNullOrEmpty {ErrorPrintIntent(message.Data)}");
                    return;
                }

                // Matching is case-insensitive, so "CallHangup" and "callhangup" both map to
                // CallHangup. "massnotification" maps to Alert, and every unknown type becomes
                // Custom instead of being rejected, so a new server-side type still produces a
                // generic notification.
                NotificationType notificationType = notificationTypeString.ToLowerInvariant() switch
                {
                    "patientmessage" => NotificationType.PatientMessage,
                    "directmessage" => NotificationType.DirectMessage,
                    "messageanyonemessage" => NotificationType.MessageAnyoneMessage,
                    "massnotification" => NotificationType.Alert,
                    "call" => NotificationType.Call,
                    "addusernotification" => NotificationType.AddUserNotification,
                    "callhangup" => NotificationType.CallHangup,
                    "userdisabled" => NotificationType.UserDisabled,
                    "nomoreescalationmessage" => NotificationType.NoMoreEscalationMessage,
                    _ => NotificationType.Custom,
                };

                // The resolved type travels with the tap intent so the launched activity can route
                // the user.
                uiIntent.PutExtra("notificationType", notificationType.ToString());

                // Shared base for every system notification built below: tapping dismisses it, and
                // BigTextStyle lets long text expand instead of being cut to one line. Each branch
                // adds icons, lights, vibration, sound and channel before building.
                var builder = new Notification.Builder(context)
                                .SetAutoCancel(true)
                                .SetContentTitle(contentTitle)
                                .SetContentText(contentText)
                                .SetStyle(new Notification.BigTextStyle().BigText(contentText));

                string priority = null;

                if (notificationType == NotificationType.AddUserNotification)
                {
                    bool _isShowAlertSuccess = false; ;
                    var conversationId = string.Empty;

                    // A missing priority becomes an empty string so FetchLargeIcon and the sound
                    // helpers can trim and lowercase it.
                    priority = message.Data["priority"];
                    if (string.IsNullOrEmpty(priority))
                    {
                        priority = "";
                    }

                    // In-app alerts are tried only when navigation is available and the current
                    // page is none of these five; on those pages the system notification is used
                    // instead. The message, alert and escalation branches repeat the same gate.
                    if (navigationService != null
                      && !navigationService.IsCurrentPage<BlankPage>()
                      && !navigationService.IsCurrentPage<LoginPage>()
                      && !navigationService.IsCurrentPage<OrgPage>()
                      && !navigationService.IsCurrentPage<PinPage>()
                      && !navigationService.IsCurrentPage<MelvidexContentPage>())
                    {
                        // Guid.Parse sits inside this try, so a malformed conversationId is caught
                        // by the general handler below, logged, and leads to the system
                        // notification instead of ending the whole message.
                        try
                        {
                            var tone = message.Data["tone"];
                            var msgAdd = message.Data["msg"];

                            conversationId = message.Data["conversationId"];
                            var convId = Guid.Parse(conversationId);
                            await navigationService.ShowAddUserNotification(msgAdd, convId, tone, priority);
                            _isShowAlertSuccess = true;
                        }
                        catch (UriFormatException)
                        {
                            _isShowAlertSuccess = false;
                        }
                        catch (Exception ex)
                        {
                            _isShowAlertSuccess = false;
                            logger.LogError("In app notification failed " + ex);
                        }
                    }

                    // Reached when the gate failed or the popup threw; a successful popup skips
                    // this block and the method ends without a system notification.
                    if (!_isShowAlertSuccess)
                    {
                        conversationId = message.Data["conversationId"];
                        uiIntent.PutExtra("conversationId", conversationId);

                        // SetLights takes an ARGB colour plus on and off milliseconds, so this
                        // blinks 200 ms on and 1800 ms off; SetVibrate's array is a delay followed
                        // by alternating on/off times, so {0, 300} is one immediate 300 ms buzz.
                        builder.SetLights((int)global::Android.Graphics.Color.LightBlue, 200, 1800);
                        builder.SetVibrate(new long[] { 0, 300 });

                        // FetchLargeIcon returns -1 for an unrecognised priority, so a payload
                        // with priority "" or "urgent" gets no large icon, while "ASAP " trims and
                        // lowercases to "asap" and gets the asap drawable.
                        var icon = FetchLargeIcon(priority);
                        if (icon > 0)
                        {
                            builder.SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, icon));
                        }

                        builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                        builder.SetColor(unchecked((int)0xFF16B0F9));
                        // An empty tone means the sound comes from the priority; on Android 8.0
                        // and later the channel sound set below applies instead of the builder's.
                        SetupSound(context, builder, "", priority);

                        // Channels exist only from API 26 (Android 8.0); on older releases the
                        // builder settings alone drive sound, lights and vibration.
                        if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                        {
                            notificationChannelId = "default";
                            // -1 tells CreateChannel not to attach a resource sound;
                            // SetupSoundForChannel then picks one from tone and priority.
                            var channel = CreateChannel(context, notificationChannelId, -1);
                            SetupSoundForChannel(context, channel, string.Empty, priority);
                            notificationManager.CreateNotificationChannel(channel);
                            builder.SetChannelId(notificationChannelId);
                        }

                        // Add-user taps are routed as patient messages by the activity that
                        // receives the intent.
                        var messageType = MessageType.PatientMessage;
                        uiIntent.PutExtra("messageType", messageType.ToString());

                        // Each pending intent gets a new request code from the static counter.
                        // With the same code and an equal intent, UpdateCurrent would overwrite
                        // the extras of an earlier pending notification. OneShot lets the intent
                        // be used only once.
                        var pendingIntent = PendingIntent.GetActivity(context, requestID++, uiIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                        builder.SetContentIntent(pendingIntent);

                        var notification = builder.Build();
                        // A new id from the shared counter, so each add-user notification stands
                        // alone instead of replacing an earlier one.
                        notificationManager.Notify(NotificationCounterUniqueID++, notification);
                        return;
                    }
                }
                else if (notificationType == NotificationType.DirectMessage || notificationType == NotificationType.PatientMessage || notificationType == NotificationType.MessageAnyoneMessage)
                {
                    // Conversation messages (direct, patient and message-anyone) must carry a
                    // conversationId; without one the payload is logged and dropped.
                    var conversationId = message.Data["conversationId"];
                    if (string.IsNullOrEmpty(conversationId))
                    {
                        logger.LogInfo($"Received an {notificationType} push notification without a conversationId. {ErrorPrintIntent(message.Data)}");
                        return;
                    }

                    // Parsed outside the inner try, so a malformed id throws FormatException to
                    // the outer catch, which drops the message after only a console write.
                    Guid convId = Guid.Parse(conversationId);

                    int notificationID;

                    // One notification id per conversation: the first message for a conversation
                    // takes the next counter value and later messages reuse it, so Android
                    // replaces the previous notification instead of adding a new one. This class
                    // never removes entries, so ids stay fixed for the life of the process.
                    if (_notificationIdByConversation.ContainsKey(convId))
                    {
                        notificationID = _notificationIdByConversation[convId];
                    }
                    else
                    {
                        notificationID = NotificationCounterUniqueID++;
                        _notificationIdByConversation.Add(convId, notificationID);
                    }

                    priority = message.Data["priority"];
                    
                    if (string.IsNullOrEmpty(priority))
                    {
                        priority = "";
                    }

                    // tone names a raw sound resource; the sound helpers resolve it with
                    // GetIdentifier and fall back to priority-based or default sounds.
                    var tone = message.Data["tone"];

                    logger.LogInfo($"ReceivedRemoteNotification {notificationType} conversationId {convId} priority {priority} tone {tone}");

                    bool _isShowAlertSuccess = false;

                    if (navigationService != null
                      && !navigationService.IsCurrentPage<BlankPage>()
                      && !navigationService.IsCurrentPage<LoginPage>()
                      && !navigationService.IsCurrentPage<OrgPage>()
                      && !navigationService.IsCurrentPage<PinPage>()
                      && !navigationService.IsCurrentPage<MelvidexContentPage>())
                    {
                        try
                        {
                            // Message-anyone conversations use their own in-app alert; direct and
                            // patient messages share ShowConversationNotification.
                            if (notificationType == NotificationType.MessageAnyoneMessage)
                            {
                                await navigationService.ShowMessageAnyoneConversationNotification(convId, tone);
                                _isShowAlertSuccess = true;
                            }
                            else
                            {
                                await navigationService.ShowConversationNotification(convId, tone);
                                _isShowAlertSuccess = true;
                            }
                        }
                        catch (UriFormatException)
                        {
                            _isShowAlertSuccess = false;
                        }
                        catch (Exception ex)
                        {
                            _isShowAlertSuccess = false;
                            logger.LogError("In app notification failed " + ex);
                        }
                    }

                    // Tray notification only when the in-app alert was skipped or threw.
                    if (!_isShowAlertSuccess)
                    {
                        uiIntent.PutExtra("conversationId", conversationId);

                        // Maps the notification type onto the message type the tap intent carries:
                        // DirectMessage and PatientMessage keep their names and
                        // MessageAnyoneMessage becomes MessageAnyone.
                        MessageType messageType = notificationType == NotificationType.DirectMessage
                            ? MessageType.DirectMessage
                            : notificationType == NotificationType.PatientMessage
                            ? MessageType.PatientMessage
                            : MessageType.MessageAnyone;

                        // Important direct messages get the "ayc" styling. Example: priority "
                        // Important " trims and lowercases to "important", becomes "ayc", and the
                        // switch below then gives the ayc icon, LightBlue lights and a double
                        // buzz.
                        if (notificationType == NotificationType.DirectMessage && priority.Trim().ToLower().Equals("important"))
                        {
                            priority = "ayc";
                        }

                        uiIntent.PutExtra("messageType", messageType.ToString());

                        var pendingIntent = PendingIntent.GetActivity(context, requestID++, uiIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                        builder.SetContentIntent(pendingIntent);

                        // Priority picks icon, light pattern, vibration and channel. Vibration
                        // arrays are a delay then alternating on/off milliseconds, so stat buzzes
                        // four times, asap three times, ayc and fyi twice, and onit, declined and
                        // the default case once. Every case posts with the conversation's
                        // notificationID.
                        switch (priority.Trim().ToLower())
                        {
                            case "stat":
                                builder.SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.stat));
                                builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                                builder.SetColor(unchecked((int)0xFF16B0F9));
                                // Red light at 1000 ms on and 1000 ms off, longer than the
                                // 200/1800 pattern used by most other cases.
                                builder.SetLights((int)global::Android.Graphics.Color.Red, 1000, 1000);
                                SetupSound(context, builder, tone, priority);
                                builder.SetVibrate(new long[] { 0, 300, 200, 300, 200, 300, 200, 300 });

                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                                {
                                    // Stat gets its own channel created with the priority_stat
                                    // sound, which SetupSoundForChannel then sets again from tone
                                    // and priority.
                                    notificationChannelId = "stat";
                                    var channel = CreateChannel(context, notificationChannelId, Resource.Raw.priority_stat);
                                    SetupSoundForChannel(context, channel, tone, priority);
                                    notificationManager.CreateNotificationChannel(channel);
                                    builder.SetChannelId(notificationChannelId);
                                }

                                var notification1 = builder.Build();
                                notificationManager.Notify(notificationID, notification1);

                                break;
                            case "asap":
                                builder.SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.asap));
                                builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                                builder.SetColor(unchecked((int)0xFF16B0F9));
                                // Orange at 400 ms on and 1600 ms off, between stat's pattern and
                                // the 200/1800 of lower priorities.
                                builder.SetLights((int)global::Android.Graphics.Color.Orange, 400, 1600);
                                SetupSound(context, builder, tone, priority);
                                builder.SetVibrate(new long[] { 0, 300, 200, 300, 200, 300 });

                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                                {
                                    notificationChannelId = "asap";
                                    var channel = CreateChannel(context, notificationChannelId, -1);
                                    SetupSoundForChannel(context, channel, tone, priority);
                                    notificationManager.CreateNotificationChannel(channel);
                                    builder.SetChannelId(notificationChannelId);
                                }

                                notification1 = builder.Build();
                                notificationManager.Notify(notificationID, notification1);

                                break;
                            case "ayc":
                                builder.SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.ayc));
                                builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                                builder.SetColor(unchecked((int)0xFF16B0F9));
                                builder.SetLights((int)global::Android.Graphics.Color.LightBlue, 200, 1800);
                                SetupSound(context, builder, tone, priority);
                                builder.SetVibrate(new long[] { 0, 300, 200, 300 });

                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                                {
                                    notificationChannelId = "ayc";
                                    var channel = CreateChannel(context, notificationChannelId, -1);
                                    SetupSoundForChannel(context, channel, tone, priority);
                                    notificationManager.CreateNotificationChannel(channel);
                                    builder.SetChannelId(notificationChannelId);
                                }

                                notification1 = builder.Build();
                                notificationManager.Notify(notificationID, notification1);

                                break;
                            case "fyi":
                                builder.SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.fyi));
                                builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                                builder.SetColor(unchecked((int)0xFF16B0F9));
                                builder.SetLights((int)global::Android.Graphics.Color.LightBlue, 200, 1800);
                                SetupSound(context, builder, tone, priority);
                                builder.SetVibrate(new long[] { 0, 300, 200, 300 });

                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                                {
                                    notificationChannelId = "fyi";
                                    var channel = CreateChannel(context, notificationChannelId, -1);
                                    SetupSoundForChannel(context, channel, tone, priority);
                                    notificationManager.CreateNotificationChannel(channel);
                                    builder.SetChannelId(notificationChannelId);
                                }

                                notification1 = builder.Build();
                                notificationManager.Notify(notificationID, notification1);

                                break;
                            // onit and declined post on the "default" channel instead of a channel
                            // of their own.
                            case "onit":
                                builder.SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.onit));
                                builder.SetLights((int)global::Android.Graphics.Color.Green, 200, 1800);
                                builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                                builder.SetColor(unchecked((int)0xFF16B0F9));
                                SetupSound(context, builder, tone, priority);
                                builder.SetVibrate(new long[] { 0, 300 });

                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                                {
                                    notificationChannelId = "default";
                                    var channel = CreateChannel(context, notificationChannelId, -1);
                                    SetupSoundForChannel(context, channel, tone, priority);
                                    notificationManager.CreateNotificationChannel(channel);
                                    builder.SetChannelId(notificationChannelId);
                                }

                                notification1 = builder.Build();
                                notificationManager.Notify(notificationID, notification1);

                                break;
                            case "declined":
                                builder.SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.denied_priority));
                                builder.SetLights((int)global::Android.Graphics.Color.Red, 200, 1800);
                                builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                                builder.SetColor(unchecked((int)0xFF16B0F9));
                                SetupSound(context, builder, tone, priority);
                                builder.SetVibrate(new long[] { 0, 300 });

                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                                {
                                    notificationChannelId = "default";
                                    var channel = CreateChannel(context, notificationChannelId, -1);
                                    SetupSoundForChannel(context, channel, tone, priority);
                                    notificationManager.CreateNotificationChannel(channel);
                                    builder.SetChannelId(notificationChannelId);
                                }

                                notification1 = builder.Build();
                                notificationManager.Notify(notificationID, notification1);

                                break;

                            // Any other priority, including an empty one, gets the system default
                            // sound; only message-anyone messages get a large icon here.
                            default:
                                if (notificationType == NotificationType.MessageAnyoneMessage)
                                {
                                    builder.SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.ic_stat_messageanyone_notification));
                                }

                                builder.SetDefaults(NotificationDefaults.Sound);
                                builder.SetLights((int)global::Android.Graphics.Color.LightBlue, 200, 1800);
                                builder.SetVibrate(new long[] { 0, 300 });
                                builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                                builder.SetColor(unchecked((int)0xFF16B0F9));

                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                                {
                                    notificationChannelId = "default";
                                    var channel = CreateChannel(context, notificationChannelId, -1);
                                    // An empty tone and priority make SetupSoundForChannel choose
                                    // the system default notification sound.
                                    SetupSoundForChannel(context, channel, string.Empty, string.Empty);
                                    notificationManager.CreateNotificationChannel(channel);
                                    builder.SetChannelId(notificationChannelId);
                                }

                                notification1 = builder.Build();
                                notificationManager.Notify(notificationID, notification1);

                                break;
                        }

                        return;
                    }
                }
                else if (notificationType == NotificationType.Alert)
                {
                    // Alerts (payload type massnotification) are keyed by massNotificationId,
                    // which must be present; the payload dump is logged along with it.
                    var massNotificationId = message.Data["massNotificationId"];

                    if (string.IsNullOrEmpty(massNotificationId))
                    {
                        logger.LogInfo($"Received an Alert push notification without a massNotificationId. {ErrorPrintIntent(message.Data)}");
                        return;
                    }
                    
                    logger.LogInfo($"ReceivedRemoteNotification MassNotification alertId {massNotificationId} {ErrorPrintIntent(message.Data)}");

                    // A malformed id throws here, outside the inner try, and ends in the outer
                    // catch.
                    Guid id = Guid.Parse(massNotificationId);

                    bool _isShowAlertSuccess = false;
                    if (navigationService != null
                      && !navigationService.IsCurrentPage<BlankPage>()
                      && !navigationService.IsCurrentPage<LoginPage>()
                      && !navigationService.IsCurrentPage<OrgPage>()
                      && !navigationService.IsCurrentPage<PinPage>()
                      && !navigationService.IsCurrentPage<MelvidexContentPage>())
                    {
                        try
                        {
                            // The string passed here has the same name as the raw sound resource
                            // the fallback notification plays.
                            await navigationService.ShowAlertNotification(id, "mass_notification");
                            _isShowAlertSuccess = true;
                        }
                        catch (UriFormatException)
                        {                       
                            _isShowAlertSuccess = false;
                        }
                        catch (Exception ex)
                        {                         
                            _isShowAlertSuccess = false;
                            logger.LogError("In app notification failed " + ex);
                        }
                    }

                    if (!_isShowAlertSuccess)
                    {
                        uiIntent.PutExtra("massNotificationId", massNotificationId);

                        var pendingIntent = PendingIntent.GetActivity(context, requestID++, uiIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                        builder.SetContentIntent(pendingIntent);

                        builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                        builder.SetColor(unchecked((int)0xFF16B0F9));
                        builder.SetLights((int)global::Android.Graphics.Color.LightBlue, 200, 1800);
                        builder.SetVibrate(new long[] { 0, 300 });
                        // Alerts always use the mass_notification sound; on Android 8.0 and later
                        // the channel gets the same sound, because there a channel's sound
                        // overrides the builder's.
                        builder.SetSound(GetSoundUri(context, Resource.Raw.mass_notification));

                        if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                        {
                            notificationChannelId = "massnotification";

                            var channel = CreateChannel(context, notificationChannelId, -1);

                            channel.SetSound(GetSoundUri(context, Resource.Raw.mass_notification), new AudioAttributes.Builder()
                                        .SetUsage(AudioUsageKind.Notification)
                                        .Build());

                            notificationManager.CreateNotificationChannel(channel);
                            builder.SetChannelId(notificationChannelId);
                        }

                        var notification = builder.Build();

                        // Each alert takes a new id, so several alerts stay visible side by side.
                        notificationManager.Notify(NotificationCounterUniqueID++, notification);
                        return;
                    }
                }
                else if (notificationType == NotificationType.Call)
                {
                    // Only callerId is required; the other fields are copied into the intent as
                    // read.
                    string callerId = message.Data["callerId"];
                    string callerName = message.Data["callerName"];
                    string voiceOnly = message.Data["voiceOnly"];
                    string connectionId = message.Data["connectionId"];

                    if (string.IsNullOrEmpty(callerId))
                    {
                        logger.LogInfo($"Received a Call push notification without a callerId. {ErrorPrintIntent(message.Data)}");
                        return;
                    }

                    
                    logger.LogInfo($"ReceivedRemoteNotification Call callerId {callerId} {ErrorPrintIntent(message.Data)}");
                    // A malformed callerId throws here and ends in the outer catch, so no call
                    // notification appears.
                    Guid convId = Guid.Parse(callerId);

                    // A system notification with ringtone is posted when the app is in the
                    // background or on the blank, login or org page; in any other case this
                    // handler posts nothing for the call.
                    if (!isForeground
                        || navigationService.IsCurrentPage<BlankPage>()
                        || navigationService.IsCurrentPage<LoginPage>()
                        || navigationService.IsCurrentPage<OrgPage>())
                    {
                        // Marks an incoming call as pending and stamps the push time on static
                        // WebRTCCallViewModel state, which a later CallHangup push clears.
                        WebRTCCallViewModel.IsCallIncomingStillInProgress = true;
                        WebRTCCallViewModel.IncomingPushNotificationCallStartTime = DateTime.Now;

                        uiIntent.PutExtra("callerId", callerId);
                        uiIntent.PutExtra("callerName", callerName);
                        uiIntent.PutExtra("voiceOnly", voiceOnly);
                        uiIntent.PutExtra("connectionId", connectionId);

                        var pendingIntent = PendingIntent.GetActivity(context, requestID++, uiIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                        builder.SetContentIntent(pendingIntent);

                        builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                        builder.SetColor(unchecked((int)0xFF16B0F9));
                        builder.SetLights((int)global::Android.Graphics.Color.Green, 1000, 1000);
                        builder.SetVibrate(new long[] { 0, 300 });
                        // The call ringtone resource is set on the builder and, on Android 8.0 and
                        // later, on the "call" channel.
                        builder.SetSound(GetSoundUri(context, Resource.Raw.call_ringtone));
                        builder.SetColor(unchecked((int)0xFF16B0F9));

                        if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                        {
                            notificationChannelId = "call";

                            var channel = CreateChannel(context, notificationChannelId, -1);

                            channel.SetSound(GetSoundUri(context, Resource.Raw.call_ringtone), new AudioAttributes.Builder()
                                        .SetUsage(AudioUsageKind.Notification)
                                        .Build());

                            notificationManager.CreateNotificationChannel(channel);
                            builder.SetChannelId(notificationChannelId);
                        }

                        var notification = builder.Build();

                        notificationManager.Notify(NotificationCounterUniqueID++, notification);
                        // Besides the notification sound, the audio service plays the ringtone;
                        // the container is resolved through DependencyService directly, so
                        // Xamarin.Forms must have registered it.
                        Xamarin.Forms.DependencyService.Get<IContainer>().Resolve<IAudioService>().PlayRingtone(true);
                        return;
                    }
                }
                else if (notificationType == NotificationType.CallHangup)
                {
                    // Hangup clears the pending-call flag and stops the ringtone started for an
                    // incoming call; no notification is shown.
                    WebRTCCallViewModel.IsCallIncomingStillInProgress = false;
                    Xamarin.Forms.DependencyService.Get<IContainer>().Resolve<IAudioService>().StopRingtone();
                    return;
                }
                else if (notificationType == NotificationType.UserDisabled)
                {
                    // Flags the current user as disabled, then publishes UserDisableEvent with an
                    // empty payload through the static publisher the constructor set. Nothing is
                    // posted to the tray, and the method ends after the if chain.
                    Xamarin.Forms.DependencyService.Get<IContainer>().Resolve<ICurrentUser>().SetIsUserDisabled(true);
                    _eventPublisher.Publish<UserDisableEvent, string>(string.Empty);
                    
                }
                else if (notificationType == NotificationType.NoMoreEscalationMessage)
                {
                    // priority, tone and conversationId are passed on exactly as read from the
                    // payload.
                    priority = message.Data["priority"];
                    var sound = message.Data["tone"];
                    string conversationId = message.Data["conversationId"];
                    bool _isShowAlertSuccess = false;

                    if (navigationService != null
                      && !navigationService.IsCurrentPage<BlankPage>()
                      && !navigationService.IsCurrentPage<LoginPage>()
                      && !navigationService.IsCurrentPage<OrgPage>()
                      && !navigationService.IsCurrentPage<PinPage>()
                      && !navigationService.IsCurrentPage<MelvidexContentPage>())
                    {
                        try
                        {
                            // The in-app alert reuses the notification's title and text, so it
                            // shows the same wording the tray notification would.
                            await navigationService.ShowCustomNotification(title: contentTitle, message: contentText, conversationId: conversationId, priority: priority, tone: sound);
                            _isShowAlertSuccess = true;
                        }
                        catch (UriFormatException)
                        {
                            _isShowAlertSuccess = false;
                        }
                        catch (Exception ex)
                        {
                            _isShowAlertSuccess = false;
                            logger.LogError("In app notification failed " + ex);
                        }
                    }


                    if (!_isShowAlertSuccess)
                    {
                        // The tap intent carries only the notification type; this branch adds no
                        // conversation extra.
                        var pendingIntent = PendingIntent.GetActivity(context, requestID++, uiIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                        builder.SetContentIntent(pendingIntent);
                        builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                        builder.SetColor(unchecked((int)0xFF16B0F9));
                        builder.SetLights((int)global::Android.Graphics.Color.LightBlue, 200, 1800);
                        builder.SetVibrate(new long[] { 0, 300 });
                        builder.SetColor(unchecked((int)0xFF16B0F9));

                        // On Android 8.0 and later the sound is set only on the channel, since the
                        // builder's sound does not apply there; older releases set it on the
                        // builder instead.
                        if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                        {
                            notificationChannelId = "nomoreescalationmessage";
                            var channel = CreateChannel(context, notificationChannelId, -1);
                            SetupSoundForChannel(context, channel, sound, priority);
                            notificationManager.CreateNotificationChannel(channel);
                            builder.SetChannelId(notificationChannelId);
                        }
                        else
                            SetupSound(context, builder, sound, priority);

                        var notification = builder.Build();

                        notificationManager.Notify(NotificationCounterUniqueID++, notification);

                        return;
                    }
                }
                else if (notificationType == NotificationType.Custom)
                {
                    // Custom covers every type string not matched above: a plain notification with
                    // the system default sound, on the default channel, with a new id each time.
                    var pendingIntent = PendingIntent.GetActivity(context, requestID++, uiIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                    builder.SetContentIntent(pendingIntent);
                    builder.SetSmallIcon(Resource.Drawable.melvidex_512x512_no_shadow);
                    builder.SetColor(unchecked((int)0xFF16B0F9));
                    builder.SetDefaults(NotificationDefaults.Sound);
                    builder.SetLights((int)global::Android.Graphics.Color.LightBlue, 200, 1800);
                    builder.SetVibrate(new long[] { 0, 300 });
                    builder.SetColor(unchecked((int)0xFF16B0F9));

                    if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)global::Android.OS.BuildVersionCodes.O)
                    {
                        notificationChannelId = "default";
                        var channel = CreateChannel(context, notificationChannelId, -1);
                        SetupSoundForChannel(context, channel, string.Empty, string.Empty);
                        notificationManager.CreateNotificationChannel(channel);
                        builder.SetChannelId(notificationChannelId);
                    }

                    var notification = builder.Build();

                    notificationManager.Notify(NotificationCounterUniqueID++, notification);
                    return;
                }
                else
                {
                    logger.LogError($"ReceivedRemoteNotification notificationType = None {ErrorPrintIntent(message.Data)}");
                }
            }
            catch (Exception err)
            {
                // Errors anywhere in the handler end here: the message and stack trace go to the
                // console, and the push is otherwise dropped.
                var result = err.Message;
                Console.WriteLine("Exception: {0} and stack trace - {1}", err.Message, err.StackTrace);
            }
        }

        /// <summary>
        /// Maps a priority to its large-icon drawable after trimming and lowercasing, so "Stat "
        /// and "STAT" both give the stat drawable. Any other value, including an empty string,
        /// returns -1, which the caller treats as no icon.
        /// </summary>
        private static int FetchLargeIcon(string priority)
        {
            var icon = -1;
            switch (priority.Trim().ToLower())
            {
                case "stat":
                    icon = Resource.Drawable.stat;
                    break;
                case "asap":
                    icon = Resource.Drawable.asap;
                    break;
                case "ayc":
                    icon = Resource.Drawable.ayc;
                    break;
                case "fyi":
                    icon = Resource.Drawable.fyi;
                    break;
                case "onit":
                    icon = Resource.Drawable.onit;
                    break;
                case "declined":
                    icon = Resource.Drawable.denied_priority;
                    break;
            }

            return icon;
        }

        /// <summary>
        /// Builds a high-importance channel with vibration and a fixed user-visible name. A
        /// positive resId attaches that raw resource as the sound, with sonification content type;
        /// -1 leaves the sound to the caller. Android keeps the sound and importance an id had when
        /// it was first registered, so later CreateNotificationChannel calls with the same id do
        /// not change them.
        /// </summary>
        private static NotificationChannel CreateChannel(Context context, string channelId, int resId)
        {
            var channel = new NotificationChannel(channelId, "MELVIDEX", NotificationImportance.High);

            channel.EnableVibration(true);
            if (resId > 0)
                channel.SetSound(GetSoundUri(context, resId), new AudioAttributes.Builder()
                            .SetUsage(AudioUsageKind.Notification)
                            .SetContentType(AudioContentType.Sonification)
                            .Build());

            return channel;
        }

        /// <summary>
        /// Sets the sound on a compat builder: a non-empty tone wins when it names an existing raw
        /// resource, and otherwise the priority chooses. stat, asap and ayc map to their raw
        /// sounds; empty, fyi and anything else use the system default. Priority is compared
        /// exactly as passed, so "STAT" falls to the default here.
        /// </summary>
        private static void SetupSound(Context context, NotificationCompat.Builder builder, string tone, string priority)
        {
            if (string.IsNullOrEmpty(tone))
            {
                if (string.IsNullOrEmpty(priority))
                    builder.SetDefaults((int)NotificationDefaults.Sound);
                else if (priority == "stat")
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_stat));
                else if (priority == "asap")
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_asap));
                else if (priority == "ayc")
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_ayc));
                else if (priority == "fyi")
                    builder.SetDefaults((int)NotificationDefaults.Sound);
                else
                    builder.SetDefaults((int)NotificationDefaults.Sound);
            }
            else
            {
                // GetIdentifier looks up a raw resource by file name and returns 0 when none
                // exists, so an unknown tone such as "chime" falls back to the default sound.
                var t = context.Resources.GetIdentifier(tone, "raw", context.PackageName);

                if (t > 0)
                    builder.SetSound(GetSoundUri(context, t));
                else
                    builder.SetDefaults((int)NotificationDefaults.Sound);
            }
        }

        /// <summary>
        /// Channel counterpart of SetupSound, with the same tone-then-priority order. Priority is
        /// lowercased first, so "STAT" picks priority_stat. Because a channel has no SetDefaults,
        /// every fallback sets the system default notification ringtone URI explicitly. The audio
        /// usage is Notification.
        /// </summary>
        private static void SetupSoundForChannel(Context context, NotificationChannel channel, string tone, string priority)
        {
            var audioAttributes = new AudioAttributes.Builder()
                        .SetUsage(AudioUsageKind.Notification)
                        .Build();

            // Lowercased so that payload casing does not change which sound is picked.
            priority = priority.ToLower();

            if (string.IsNullOrEmpty(tone))
            {
                if (string.IsNullOrEmpty(priority))
                    channel.SetSound(global::Android.Media.RingtoneManager.GetDefaultUri(global::Android.Media.RingtoneType.Notification), audioAttributes);
                else if (priority == "stat")
                    channel.SetSound(GetSoundUri(context, Resource.Raw.priority_stat), audioAttributes);
                else if (priority == "asap")
                    channel.SetSound(GetSoundUri(context, Resource.Raw.priority_asap), audioAttributes);
                else if (priority == "ayc")
                    channel.SetSound(GetSoundUri(context, Resource.Raw.priority_ayc), audioAttributes);
                else if (priority == "fyi")
                    channel.SetSound(global::Android.Media.RingtoneManager.GetDefaultUri(global::Android.Media.RingtoneType.Notification), audioAttributes);
                else
                    channel.SetSound(global::Android.Media.RingtoneManager.GetDefaultUri(global::Android.Media.RingtoneType.Notification), audioAttributes);
            }
            else
            {
                var t = context.Resources.GetIdentifier(tone, "raw", context.PackageName);

                if (t > 0)
                    channel.SetSound(GetSoundUri(context, t), audioAttributes);
                else
                    channel.SetSound(global::Android.Media.RingtoneManager.GetDefaultUri(global::Android.Media.RingtoneType.Notification), audioAttributes);
            }
        }

        /// <summary>
        /// Variant for the platform Notification.Builder used by HandleNotificationAsync. Priority
        /// is lowercased; with no tone, stat, asap and ayc get their raw sounds, while empty, fyi
        /// and other values all get the priority_null raw sound instead of the system default. A
        /// tone that does not resolve falls back to the system default.
        /// </summary>
        private static void SetupSound(Context context, Notification.Builder builder, string tone, string priority)
        {
            priority = priority.ToLower();

            if (string.IsNullOrEmpty(tone))
            {
                if (string.IsNullOrEmpty(priority))
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_null));
                else if (priority == "stat")
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_stat));
                else if (priority == "asap")
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_asap));
                else if (priority == "ayc")
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_ayc));
                else if (priority == "fyi")
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_null));
                else
                    builder.SetSound(GetSoundUri(context, Resource.Raw.priority_null));
            }
            else
            {
                var t = context.Resources.GetIdentifier(tone, "raw", context.PackageName);

                if (t > 0)
                    builder.SetSound(GetSoundUri(context, t));
                else
                    builder.SetDefaults(NotificationDefaults.Sound);
            }
        }

        private static global::Android.Net.Uri GetSoundUri(Context context, int resId)
        {
            return global::Android.Net.Uri.Parse($"android.resource://{context.PackageName}/{resId}");
        }

        /// <summary>
        /// Renders a payload for logs: a header line followed by one key=value line per entry, in
        /// the dictionary's enumeration order. A null dictionary gives just the header. Example:
        /// {type=call, callerId=x} becomes the header, then "type=call" and "callerId=x" on their
        /// own lines.
        /// </summary>
        private static string ErrorPrintIntent(System.Collections.Generic.IDictionary<string, string> intent)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("\n intent: \n");

            if (intent != null)
            {
                foreach (string key in intent.Keys)
                {
                    stringBuilder.AppendLine(key + "=" + intent[key]);
                }
            }

            return $"{stringBuilder}";
        }

        /// <summary>
        /// Logs a messaging error id through Logger, which falls back to NoContainerLogger when the
        /// container is not up yet.
        /// </summary>
        protected void OnError(Context context, string errorId)
        {
            Logger.LogError("GCM Error: " + errorId);
        }

        /// <summary>
        /// Logs the unregistered id through the same container-or-fallback Logger.
        /// </summary>
        protected void OnUnRegistered(Context context, string registrationId)
        {
            Logger.LogInfo("GCM Unregistered: " + registrationId);
        }

        /// <summary>
        /// ILogService used when the container is unavailable: info, warning and error go to the
        /// Android log under a fixed tag with a [NoContainerLogger] prefix, debug messages are
        /// dropped, and the tracking calls do nothing.
        /// </summary>
        public class NoContainerLogger : ILogService
        {
            private const string tag = "MELVIDEX-GCM";

            #region ILogService

            public void LogDebug(string message)
            {
            }

            public void LogInfo(string message)
            {
                global::Android.Util.Log.Info(tag, $"[NoContainerLogger] {message}");
            }

            public void LogWarning(string message)
            {
                global::Android.Util.Log.Warn(tag, $"[NoContainerLogger] {message}");
            }

            public void LogError(string message)
            {
                global::Android.Util.Log.Error(tag, $"[NoContainerLogger] {message}");
            }

            /// <summary>
            /// Uses Log.Wtf, Android's highest log severity, and appends the exception when one is
            /// given.
            /// </summary>
            public void LogFatal(string messages, Exception exception = null)
            {
                if (exception != null)
                {
                    global::Android.Util.Log.Wtf(tag, $"[NoContainerLogger] {messages}.  Exception:{exception}");
                }
                else
                {
                    global::Android.Util.Log.Wtf(tag, $"[NoContainerLogger] {messages}.");
                }
            }

            /// <summary>
            /// Trace output goes to the process console.
            /// </summary>
            public System.IO.TextWriter TraceWriter
            {
                get { return Console.Out; }
            }

            /// <summary>
            /// Returns null instead of a timer; a using statement over the result still runs, since
            /// using skips disposal of null.
            /// </summary>
            public IDisposable TrackTime(string action, bool logDebug, Dictionary<string, string> additionalInfo = null)
            {
                return null;
            }

            public void TrackTimeFinished(LogLevel level, string message, Dictionary<string, string> additonalInfo = null)
            {
            }

            /// <summary>
            /// Resolves INetworkInfoService through DependencyService and includes its GetInfo
            /// text; the flag picks which of two service names the message starts with.
            /// </summary>
            public void LogNetworkIssue(bool melvidexServerFailiure, Exception ex)
            {
                var infoService = Xamarin.Forms.DependencyService.Get<INetworkInfoService>();
                LogError($"{(melvidexServerFailiure ? "Melvidex" : "Google")}Heartbeat Issue.\nex: {ex}\nNetwork Info: {infoService.GetInfo()}");
            }

            public Task Track(string action)
            {
                return Task.CompletedTask;
            }

            public Task Track(string action, Dictionary<string, string> additionalInfo)
            {
                return Task.CompletedTask;
            }

            #endregion
        }

        private static int MY_JOB_ID = 1000;
        /// <summary>
        /// JobIntentService work callback: for each enqueued intent it writes an info line to the
        /// Android log, and logs at debug level if that call throws.
        /// </summary>
        protected override void OnHandleWork(Intent intent)
        {
            try
            {
                Log.Info(nameof(RegistrationIntentService), "Calling InstanceID.GetToken");
            }
            catch (Exception)
            {
                Log.Debug(nameof(RegistrationIntentService), "Failed to get a registration token");
            }
        }

        static object locker = new object();
        /// <summary>
        /// Conversation id to notification id, so repeated messages in one conversation replace a
        /// single tray entry.
        /// </summary>
        static Dictionary<Guid, int> _notificationIdByConversation = new Dictionary<Guid, int>();
        /// <summary>
        /// Next notification id; starts at 1000 and is advanced with ++ for each new conversation
        /// and for every one-off notification.
        /// </summary>
        static int NotificationCounterUniqueID = 1000;
        /// <summary>
        /// Next pending-intent request code; starts at 10 and is advanced once per pending intent
        /// so codes differ between notifications.
        /// </summary>
        static int requestID = 10;
    }
}
