// Stands in for the IceLink SDK: logging, written to the console (debug lines only when IceLink's log level is Debug).
using System;

namespace VALMEBEX.IceLink
{
	public static class Log
	{
		public static bool IsDebugEnabled;

		public static void Debug(string message)
		{
			if (IsDebugEnabled)
			{
				Console.WriteLine("[IceLink] DEBUG " + message);
			}
		}

		public static void Error(string message)
		{
			Console.Error.WriteLine("[IceLink] ERROR " + message);
		}
	}
}
