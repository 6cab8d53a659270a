/*
 * Shows the splash screen as the launcher entry point, reads a "notificationType" extra from the
 * launching intent, and starts MainActivity with the extras that this type needs. The type string
 * is parsed into the NotificationType enum. Each handled type checks that all of its own extras
 * are non-empty before forwarding them. If any is missing, or the type has no branch, MainActivity
 * starts with no extras. Every path that returns normally starts MainActivity once, and NoHistory
 * keeps this activity off the back stack.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Melvidex.Mobile.Models;
using System;

namespace Melvidex.Mobile.Android
{
    /// <summary>
    /// Orientation and screen-size changes are declared as handled, so a rotation does not recreate
    /// the activity and run OnCreate a second time.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Icon = "@drawable/MELVIDEX_app_icon_android", Theme = "@style/Theme.Splash", Label = "MELVIDEX", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, ExcludeFromRecents = true)]
    public class SplashActivity : Activity
    {

        //https://github.com/xamarin/monodroid-samples/issues/300
        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // A null or empty value means there is no notification data, so the else branch starts
            // MainActivity plainly.
            string typenum = Intent.GetStringExtra("notificationType");
            if (!string.IsNullOrEmpty(typenum))
            {
                // System.Enum.Parse accepts a member name or a numeric string such as "3". A
                // string matching neither throws ArgumentException here, before any activity is
                // started.
                var notificationType = (Melvidex.Mobile.Models.Enum.NotificationType) System.Enum.Parse(typeof(Melvidex.Mobile.Models.Enum.NotificationType), typenum);
                if (notificationType == Melvidex.Mobile.Models.Enum.NotificationType.PatientConversation ||
                    notificationType == Melvidex.Mobile.Models.Enum.NotificationType.DirectConversation ||
                    notificationType == Melvidex.Mobile.Models.Enum.NotificationType.GroupConversation)
                {
                    // The three conversation types share one payload. Both the conversation id and
                    // the message type must be present, otherwise control drops to the plain start
                    // below.
                    var conversationId = Intent.GetStringExtra("conversationId");
                    var priority = Intent.GetStringExtra("messageType");

                    Log.Debug("MELVIDEX", "OnResume() ConversationId from GetStringExtra(): {" + conversationId + "}");
                    Log.Debug("MELVIDEX", "OnResume() priority from GetStringExtra(): " + priority);

                    if (!string.IsNullOrEmpty(conversationId) && !string.IsNullOrEmpty(priority))
                    {
                        // The values are already held in locals, so removing them from this
                        // activity's own intent does not change what mainIntent forwards.
                        Intent.RemoveExtra("conversationId");
                        Intent.RemoveExtra("messageType");

                        Log.Debug("MELVIDEX", string.Format("USING PASSTHROUGH {0}", notificationType));
                        var mainIntent = new global::Android.Content.Intent(this, typeof(MainActivity));
                        // typenum is forwarded as the original string, not the parsed enum, so
                        // MainActivity receives the same text that arrived here.
                        mainIntent.PutExtra("notificationType", typenum);
                        mainIntent.PutExtra("conversationId", conversationId);
                        mainIntent.PutExtra("messageType", priority);
                        StartActivity(mainIntent);
                        // Returning skips the fallback StartActivity at the end, which would
                        // otherwise launch MainActivity a second time.
                        return;
                    }
                }
                else if (notificationType == Melvidex.Mobile.Models.Enum.NotificationType.MassNotificationActivity)
                {
                    var massNotificationId = Intent.GetStringExtra("massNotificationId");

                    Log.Debug("MELVIDEX", "OnResume() massNotificationId from GetStringExtra(): {" + massNotificationId + "}");

                    if (!string.IsNullOrEmpty(massNotificationId))
                    {
                        Intent.RemoveExtra("massNotificationId");

                        Log.Debug("MELVIDEX", "USING PASSTHROUGH MassNotification");
                        var mainIntent = new global::Android.Content.Intent(this, typeof(MainActivity));
                        mainIntent.PutExtra("notificationType", typenum);
                        mainIntent.PutExtra("massNotificationId", massNotificationId);
                        StartActivity(mainIntent);
                        return;
                    }
                }
                else if (notificationType == Melvidex.Mobile.Models.Enum.NotificationType.Call)
                {
                    var callerId = Intent.GetStringExtra("callerId");
                    var callerName = Intent.GetStringExtra("callerName");
                    var voiceOnly = Intent.GetStringExtra("voiceOnly");
                    var connectionId = Intent.GetStringExtra("connectionId");

                    Log.Debug("MELVIDEX", string.Format("OnResume() callerId from GetStringExtra(): {0}", callerId));
                    Log.Debug("MELVIDEX", string.Format("OnResume() callerName from GetStringExtra(): {0}", callerName));
                    Log.Debug("MELVIDEX", string.Format("OnResume() voiceOnly from GetStringExtra(): {0}", voiceOnly));
                    Log.Debug("MELVIDEX", string.Format("OnResume() connectionId from GetStringExtra(): {0}", connectionId));

                    // All four call extras must be non-empty. For example, if an intent lacks
                    // voiceOnly, nothing is forwarded and control falls through to the plain
                    // start.
                    if (!string.IsNullOrEmpty(callerId) && !string.IsNullOrEmpty(callerName) && !string.IsNullOrEmpty(voiceOnly) && !string.IsNullOrEmpty(connectionId))
                    {
                        Intent.RemoveExtra("callerId");
                        Intent.RemoveExtra("callerName");
                        Intent.RemoveExtra("voiceOnly");
                        Intent.RemoveExtra("connectionId");

                        Log.Debug("MELVIDEX", "USING PASSTHROUGH Call");
                        var mainIntent = new global::Android.Content.Intent(this, typeof(MainActivity));
                        mainIntent.PutExtra("notificationType", typenum);
                        mainIntent.PutExtra("callerId", callerId);
                        mainIntent.PutExtra("callerName", callerName);
                        mainIntent.PutExtra("voiceOnly", voiceOnly);
                        mainIntent.PutExtra("connectionId", connectionId);
                        StartActivity(mainIntent);
                        return;
                    } 
                }
                else if (notificationType == Melvidex.Mobile.Models.Enum.NotificationType.Generic)
                {
                    // Generic notifications carry no payload here, so MainActivity is started
                    // without even the notification type.
                    Log.Debug("MELVIDEX", "Generic notification passthrough");
                    StartActivity(typeof(MainActivity));
                    return;
                }
                // Reached when a handled type lacked a required extra, or when the parsed value
                // has no branch, such as a numeric string outside the named members. MainActivity
                // then starts without any notification extras.
                StartActivity(typeof(MainActivity));
            }
            else
            {
                // With no notification type, the splash simply hands over to MainActivity.
                Log.Debug("MELVIDEX", "NOT USING PASSTHROUGH!!!");
                StartActivity(typeof(MainActivity));
            }
        }
    }
}
