// Stand-in for Xamarin.Firebase (Firebase core, Iid, Messaging): the device has one token per app install, kept in the
// app's data folder; messages come in from the device host (FirebaseMessaging.Deliver), as FCM would deliver them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase
{
	public sealed class FirebaseApp : Java.Lang.Object
	{
		public static FirebaseApp Instance { get; private set; }
		public static FirebaseApp InitializeApp (Context context) => Instance ??= new FirebaseApp ();
	}
}

namespace Firebase.Iid
{
	public sealed class FirebaseInstanceId : Java.Lang.Object
	{
		static readonly FirebaseInstanceId instance = new FirebaseInstanceId ();
		public static FirebaseInstanceId Instance => instance;

		static string TokenFile => Path.Combine (DeviceHost.DataDir, "firebase", "token");

		// The install's token: made once, then read back.
		public string Token {
			get {
				lock (instance) {
					if (File.Exists (TokenFile))
						return File.ReadAllText (TokenFile);
					Directory.CreateDirectory (Path.GetDirectoryName (TokenFile));
					var token = Convert.ToBase64String (Guid.NewGuid ().ToByteArray ()).TrimEnd ('=').Replace ('+', '-').Replace ('/', '_') + ":APA91" + Guid.NewGuid ().ToString ("N");
					File.WriteAllText (TokenFile, token);
					return token;
				}
			}
		}

		public string Id => Token.Split (':') [0];

		// Drops the token: a new one is made and the app's id service hears of it.
		public void DeleteInstanceId ()
		{
			lock (instance)
				if (File.Exists (TokenFile))
					File.Delete (TokenFile);
			Firebase.Messaging.FirebaseMessaging.StartServices<FirebaseInstanceIdService> (s => s.OnTokenRefresh ());
		}
	}

	public abstract class FirebaseInstanceIdService : Service
	{
		public virtual void OnTokenRefresh () { }
		public override IBinder OnBind (Intent intent) => null;
	}
}

namespace Firebase.Messaging
{
	public sealed class RemoteMessage : Java.Lang.Object
	{
		public RemoteMessage (IDictionary<string, string> data) { Data = new MessageData (data); MessageId = Guid.NewGuid ().ToString ("N"); }
		public IDictionary<string, string> Data { get; }
		public string MessageId { get; }
		public string From { get; set; }
		public override string ToString () => "RemoteMessage{" + string.Join (", ", Data.Select (kv => kv.Key + "=" + kv.Value)) + "}";

		public sealed class Notification : Java.Lang.Object
		{
			public string Title { get; set; }
			public string Body { get; set; }
		}

		// A java.util.Map: a missing key reads as null.
		sealed class MessageData : Dictionary<string, string>, IDictionary<string, string>
		{
			public MessageData (IDictionary<string, string> d) : base (d ?? new Dictionary<string, string> ()) { }
			string IDictionary<string, string>.this [string key] { get => TryGetValue (key, out var v) ? v : null; set => this [key] = value; }
		}
	}

	public abstract class FirebaseMessagingService : Service
	{
		public virtual void OnMessageReceived (RemoteMessage message) { }
		public override IBinder OnBind (Intent intent) => null;
	}

	public sealed class FirebaseMessaging : Java.Lang.Object
	{
		// FCM delivers a data message: every service of the app that handles com.google.firebase.MESSAGING_EVENT gets it.
		public static int Deliver (IDictionary<string, string> data)
		{
			var message = new RemoteMessage (data);
			return StartServices<FirebaseMessagingService> (s => s.OnMessageReceived (message));
		}

		internal static int StartServices<T> (Action<T> deliver) where T : Service
		{
			var types = DeviceHost.AppTypes
				.Where (t => typeof (T).IsAssignableFrom (t) && !t.IsAbstract && t.IsDefined (typeof (ServiceAttribute), false))
				.ToList ();
			foreach (var type in types) {
				var ctx = Android.App.Application.Context;
				ctx.StartService (new Intent (ctx, type));
				DeviceHost.RunOnMainThread (() => {
					var s = DeviceHost.GetService (type) as T;
					if (s != null) deliver (s);
				});
			}
			return types.Count;
		}
	}
}
