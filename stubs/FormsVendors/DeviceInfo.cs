// Stands in for Plugin.DeviceInfo (CrossDeviceInfo): describes the device the app runs on.
// The device host may set the values; by default the id is derived from this machine and stays the same across runs.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Plugin.DeviceInfo
{
	public enum Platform
	{
		Unknown,
		Android,
		iOS
	}

	public class DeviceInfoImplementation
	{
		public string Id { get; set; } = new Guid(MD5.HashData(Encoding.UTF8.GetBytes("Melvidex device " + Environment.MachineName))).ToString();
		public string Model { get; set; } = "Melvidex Device";
		public string Version { get; set; } = Environment.OSVersion.Version.ToString();
		public Platform Platform { get; set; } = Platform.Android;
	}

	public static class CrossDeviceInfo
	{
		public static bool IsSupported { get; set; } = true;
		public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
	}
}
