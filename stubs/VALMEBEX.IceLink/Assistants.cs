// Stands in for the IceLink SDK: its small helpers (Base64, byte copying, parsing, Unix time, the build version).
using System;
using System.Globalization;

namespace VALMEBEX.IceLink
{
	public static class Base64
	{
		public static string Encode(byte[] data)
		{
			return Convert.ToBase64String(data);
		}

		public static byte[] Decode(string data)
		{
			return Convert.FromBase64String(data);
		}
	}

	public static class BitAssistant
	{
		public static void Copy(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int length)
		{
			Buffer.BlockCopy(source, sourceIndex, destination, destinationIndex, length);
		}
	}

	public static class ParseAssistant
	{
		public static long ParseLongValue(string s)
		{
			return long.Parse(s, CultureInfo.InvariantCulture);
		}
	}

	public static class UnixTimestamp
	{
		public static long DateTimeToUnix(DateTime dateTime)
		{
			return new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeSeconds();
		}

		public static long DateTimeToUnixMillis(DateTime dateTime)
		{
			return new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeMilliseconds();
		}

		public static DateTime UnixMillisToDateTime(long millis)
		{
			return DateTimeOffset.FromUnixTimeMilliseconds(millis).UtcDateTime;
		}
	}

	public static class Build
	{
		/// <summary>
		/// The version of this IceLink build.
		/// </summary>
		public static string Version
		{
			get { return typeof(Build).Assembly.GetName().Version.ToString(); }
		}
	}
}
