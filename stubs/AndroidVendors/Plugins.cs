// Stand-ins for Plugin.CurrentActivity (the activity in front), Plugin.Iconize (icon-font modules) and
// ByteSmith.WindowsAzure.Messaging (the Azure notification hub client, which 005 declares but never calls).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Plugin.CurrentActivity
{
	public interface ICurrentActivity
	{
		Activity Activity { get; set; }
		Context AppContext { get; }
	}

	public static class CrossCurrentActivity
	{
		public static ICurrentActivity Current { get; } = new DeviceCurrentActivity ();

		sealed class DeviceCurrentActivity : ICurrentActivity
		{
			Activity set_activity;
			public Activity Activity { get => DeviceHost.CurrentActivity ?? set_activity; set => set_activity = value; }
			public Context AppContext => Application.Context;
		}
	}
}

namespace Plugin.Iconize
{
	public interface IIconModule
	{
		string FontPath { get; }
		bool HasIcon (string key);
	}

	public static class Iconize
	{
		static readonly List<IIconModule> modules = new List<IIconModule> ();
		public static Type With (IIconModule module)
		{
			if (!modules.Exists (m => m.GetType () == module.GetType ()))
				modules.Add (module);
			return typeof (Iconize);
		}
	}
}

namespace Plugin.Iconize.Fonts
{
	public sealed class FontAwesomeModule : IIconModule
	{
		public string FontPath => "iconize-fontawesome.ttf";
		public bool HasIcon (string key) => key != null && key.StartsWith ("fa-", StringComparison.Ordinal);
	}
}

namespace ByteSmith.WindowsAzure.Messaging
{
	public class NotificationHub
	{
		public NotificationHub (string notificationHubPath, string connectionString, Context context) { Path = notificationHubPath; }
		public string Path { get; }
	}
}
