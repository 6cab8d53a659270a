// Stands in for the IceLink SDK: logging, written to the console (debug and verbose lines only when IsDebugEnabled).
using System;

namespace VALMEBEX.IceLink
{
	public interface ILog
	{
		void Verbose(string message);

		void Debug(string message);

		void Error(string message);

		void Error(string message, Exception exception);
	}

	public static class Log
	{
		public static bool IsDebugEnabled;

		public static ILog GetLogger(Type type)
		{
			return new Logger(type.FullName);
		}

		public static void Debug(string message)
		{
			Write("DEBUG", "IceLink", message, null);
		}

		public static void Error(string message)
		{
			Write("ERROR", "IceLink", message, null);
		}

		public static void Error(string message, Exception exception)
		{
			Write("ERROR", "IceLink", message, exception);
		}

		static void Write(string level, string tag, string message, Exception exception)
		{
			if (level == "ERROR")
			{
				Console.Error.WriteLine("[{0}] {1} {2}{3}", tag, level, message, exception == null ? "" : exception.Message);
			}
			else if (IsDebugEnabled)
			{
				Console.WriteLine("[{0}] {1} {2}", tag, level, message);
			}
		}

		class Logger : ILog
		{
			readonly string _Tag;

			public Logger(string tag)
			{
				_Tag = tag;
			}

			public void Verbose(string message) { Write("VERBOSE", _Tag, message, null); }

			public void Debug(string message) { Write("DEBUG", _Tag, message, null); }

			public void Error(string message) { Write("ERROR", _Tag, message, null); }

			public void Error(string message, Exception exception) { Write("ERROR", _Tag, message, exception); }
		}
	}
}
