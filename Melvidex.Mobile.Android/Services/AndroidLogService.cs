/*
 * Sends log messages to logcat under one tag, choosing the logcat level from the LogLevel. It also
 * offers a TextWriter that turns written text into one debug entry per line.
 */
using System.IO;
using System.Text;
using Melvidex.Mobile.Android.Services;
using Melvidex.Mobile.Contracts;
using Log = Android.Util.Log;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidLogService))]

namespace Melvidex.Mobile.Android.Services
{
	/// <summary>
	/// Writes the app's log to Android's log (logcat), under the MELVIDEX tag.
	/// </summary>
	public class AndroidLogService : IPlatformLogService
	{
		const string Tag = "MELVIDEX";

		public void PlatformLog(LogLevel level, string message)
		{
			switch (level)
			{
				case LogLevel.DEBUG:
					Log.Debug(Tag, message);
					break;
				case LogLevel.INFO:
					Log.Info(Tag, message);
					break;
				case LogLevel.WARNING:
					Log.Warn(Tag, message);
					break;
				case LogLevel.ERROR:
					Log.Error(Tag, message);
					break;
				// Any other level value is logged with Wtf.
				default:
					Log.Wtf(Tag, message);
					break;
			}
		}

		public TextWriter TraceWriter { get; } = new LogWriter();

		public string StackTrace
		{
			get { return System.Environment.StackTrace; }
		}

		class LogWriter : TextWriter
		{
			readonly StringBuilder _line = new StringBuilder();

			public override Encoding Encoding
			{
				get { return Encoding.UTF8; }
			}

			/// <summary>
			/// Only Write(char) is overridden, and TextWriter's other Write methods end up here.
			/// Characters are held until '\n' and '\r' is dropped, so "a\r\nb\n" gives two entries,
			/// "a" and "b"; text with no final newline stays buffered.
			/// </summary>
			public override void Write(char value)
			{
				if (value == '\n')
				{
					Log.Debug(Tag, _line.ToString());
					_line.Clear();
				}
				else if (value != '\r')
				{
					_line.Append(value);
				}
			}
		}
	}
}
