// Stands in for Flurry.Analytics.Portable (AnalyticsApi): the analytics calls are written to the console.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Flurry.Analytics.Portable
{
	public static class AnalyticsApi
	{
		static void Write(string text) => Console.WriteLine("[Flurry] " + text);

		static string Describe(IDictionary<string, string> parameters) =>
			parameters == null || parameters.Count == 0 ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";

		// context is the Android activity on the Android head.
		public static void Init(object context, string apiKey) => Write("init " + (string.IsNullOrEmpty(apiKey) ? "(no key)" : "key set"));
		/// <summary>
		/// Context is ignored, and neither this nor SetSessionContinueTimeout keeps any session
		/// state, so no session ever ends after the timeout as it does with the real SDK.
		/// </summary>
		public static void StartSession(object context) => Write("session started");
		public static void SetSessionContinueTimeout(int seconds) => Write("session continue timeout " + seconds + "s");
		public static void SetAppVersion(string version) => Write("app version " + version);
		public static void SetUserId(string userId) => Write("user " + userId);
		public static void LogEvent(string eventId, IDictionary<string, string> parameters = null) => Write("event " + eventId + Describe(parameters));
		public static void LogError(Exception exception) => Write("error " + exception.GetType().Name + ": " + exception.Message);

		public static IDisposable LogTimedEvent(string eventId, IDictionary<string, string> parameters = null)
		{
			Write("timed event started " + eventId + Describe(parameters));
			return new TimedEvent(eventId);
		}

		sealed class TimedEvent : IDisposable
		{
			readonly string _eventId;
			readonly Stopwatch _watch = Stopwatch.StartNew();
			bool _ended;

			public TimedEvent(string eventId) { _eventId = eventId; }

			public void Dispose()
			{
				if (_ended)
					return;
				_ended = true;
				Write("timed event ended " + _eventId + " after " + _watch.ElapsedMilliseconds + " ms");
			}
		}
	}
}
