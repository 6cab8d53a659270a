/*
 * Supplies Android values to the shared code. PlatformService gives the OS version, density,
 * screen size and store page, InfoService the package, versions and device id, and
 * NetworkInfoService the active network. The assembly attributes register these classes and two
 * more with Xamarin.Forms' DependencyService.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Contracts;

[assembly: Xamarin.Forms.Dependency(typeof(PlatformService))]
[assembly: Xamarin.Forms.Dependency(typeof(InfoService))]
[assembly: Xamarin.Forms.Dependency(typeof(NetworkInfoService))]
[assembly: Xamarin.Forms.Dependency(typeof(Environment_Android))]
[assembly: Xamarin.Forms.Dependency(typeof(DeviceIdService))]

namespace Melvidex.Mobile.Android.Services
{
	/// <summary>
	/// The device's OS version and screen, dp to pixel conversion, and the way to the app store.
	/// </summary>
	public class PlatformService : IPlatformService
	{
		static global::Android.Util.DisplayMetrics Metrics
		{
			get { return Application.Context.Resources.DisplayMetrics; }
		}

		public string OSVersion
		{
			get { return Build.VERSION.Release; }
		}

		public int PlatformizePixels(int dp)
		{
			return ConvertDPToPixels(dp);
		}

		/// <summary>
		/// Rounds to the nearest pixel in AndroidConverters: 10 dp at density 2.625 is 26.25 px, so
		/// 26.
		/// </summary>
		public int ConvertDPToPixels(int dp)
		{
			return AndroidConverters.ConvertDPToPixels(dp);
		}

		/// <summary>
		/// The display density in pixels per dp: 2.625 means each dp is 2.625 px.
		/// </summary>
		public double Scale()
		{
			return Metrics.Density;
		}

		public void OpenAppStore()
		{
			var context = Application.Context;
			var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + context.PackageName));
			// NewTask is needed because the activity is started from the application context
			// rather than from an activity.
			intent.AddFlags(ActivityFlags.NewTask);
			context.StartActivity(intent);
		}

		public int ScreenWidthDP
		{
			// Rounded to whole dp: 1080 px at density 2.625 gives 411.43, so 411.
			get { return (int)Math.Round(Metrics.WidthPixels / Metrics.Density); }
		}

		public int ScreenHeightDP
		{
			get { return (int)Math.Round(Metrics.HeightPixels / Metrics.Density); }
		}
	}

	/// <summary>
	/// The app's package and version and the device's id and screen size (in dp).
	/// </summary>
	public class InfoService : IInfoService
	{
		static Context Context
		{
			get { return Application.Context; }
		}

		public string DeviceId
		{
			// A new DeviceIdService is made on each read.
			get { return new DeviceIdService().UniqueDeviceId; }
		}

		public string PackageName
		{
			get { return Context.PackageName; }
		}

		public string AppVersionName
		{
			get { return Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName; }
		}

		public int AppVersionCode
		{
			get { return Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionCode; }
		}

		public double DeviceScreenWidth
		{
			// Unlike ScreenWidthDP, this value is not rounded, so 1080 px at density 2.625 stays
			// 411.43.
			get { return Context.Resources.DisplayMetrics.WidthPixels / Context.Resources.DisplayMetrics.Density; }
		}

		public double DeviceScreenHeight
		{
			get { return Context.Resources.DisplayMetrics.HeightPixels / Context.Resources.DisplayMetrics.Density; }
		}

		public bool IsLollipop
		{
			get { return Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop; }
		}
	}

	/// <summary>
	/// Describes the active network connection, for the log of a failed heartbeat.
	/// </summary>
	public class NetworkInfoService : INetworkInfoService
	{
		public string GetInfo()
		{
			var connectivity = (global::Android.Net.ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
			// A missing connectivity service or no active network gives the text "No active
			// network".
			return connectivity?.ActiveNetworkInfo?.ToString() ?? "No active network";
		}
	}
}
