// Stands in for Microsoft.Azure.Mobile (the Mobile Center SDK: MobileCenter, Analytics, Crashes).
// Events are written to the console; a crash report (with the app's attachments) is written to the console when an exception goes unhandled.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Azure.Mobile
{
	public static class MobileCenter
	{
		public static bool Started { get; private set; }

		/// <summary>
		/// appSecret is ignored here, unlike the real SDK, which needs it to send data.
		/// </summary>
		public static void Start(string appSecret, params Type[] services)
		{
			if (Started)
				return;
			Started = true;
			Console.WriteLine("[MobileCenter] started with " + string.Join(", ", services.Select(s => s.Name)));
			// Crashes are written at once from the unhandled-exception event, while the real SDK
			// stores them and sends them on the next start.
			if (services.Contains(typeof(Crashes.Crashes)))
				AppDomain.CurrentDomain.UnhandledException += (sender, e) => Crashes.Crashes.Report(e.ExceptionObject as Exception);
		}
	}
}

namespace Microsoft.Azure.Mobile.Analytics
{
	public class Analytics
	{
		public static void TrackEvent(string name, IDictionary<string, string> properties = null)
		{
			var details = properties == null || properties.Count == 0 ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
			Console.WriteLine("[MobileCenter] event " + name + details);
		}
	}
}

namespace Microsoft.Azure.Mobile.Crashes
{
	public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

	public class ErrorReport
	{
		public string Id { get; } = Guid.NewGuid().ToString();
		public DateTimeOffset AppErrorTime { get; } = DateTimeOffset.Now;
		public Exception Exception { get; set; }
	}

	public class ErrorAttachmentLog
	{
		public string FileName { get; private set; }
		public string Text { get; private set; }

		public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) =>
			new ErrorAttachmentLog { Text = text, FileName = fileName };
	}

	public class Crashes
	{
		public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

		internal static void Report(Exception exception)
		{
			var report = new ErrorReport { Exception = exception };
			Console.WriteLine("[MobileCenter] crash " + report.Id + ": " + exception);
			var attachments = GetErrorAttachments?.Invoke(report);
			if (attachments == null)
				return;
			foreach (var attachment in attachments)
				Console.WriteLine("[MobileCenter] attachment " + attachment.FileName + ":\n" + attachment.Text);
		}
	}
}
