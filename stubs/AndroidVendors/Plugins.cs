// Stand-ins for Plugin.CurrentActivity (the activity in front), Plugin.Iconize (icon-font modules) and
// ByteSmith.WindowsAzure.Messaging (the Azure notification hub client, which 005 declares but never calls).
using System;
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
	public interface IIconModule { }

	// Nothing here draws font icons (the IconImage stand-in only holds its values), so a module is taken and not kept.
	public static class Iconize
	{
		public static Type With (IIconModule module) => typeof (Iconize);
	}
}

namespace Plugin.Iconize.Fonts
{
	public sealed class FontAwesomeModule : IIconModule { }
}

namespace ByteSmith.WindowsAzure.Messaging
{
	public class NotificationHub { }
}
