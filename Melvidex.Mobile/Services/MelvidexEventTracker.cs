/*
 * Sends app events to App Center analytics and Flurry, and times events through disposable scopes.
 * Track sends each event to both services. TrackTime returns a TrackTimerHolder that creates a
 * LogTimer against the supplied logger and, unless logDebug is set, a Flurry timed event, then
 * disposes them together. Report adds an exception's message, type and first stack-trace line to
 * the info dictionary and sends the result as a LogFatal event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Azure.Mobile.Analytics;
using Flurry.Analytics.Portable;
using Melvidex.Mobile.Contracts;

namespace Melvidex.Mobile.Services
{
    public class TrackTimerHolder : IDisposable
    {
        private readonly List<IDisposable> _trackTimers = new List<IDisposable>();

        public TrackTimerHolder(ILogService logger, string @event, Dictionary<string,string> additionalInfo, bool logDebug)
        {
            // Track the event on the backend
            _trackTimers.Add(new LogTimer(logger, @event, additionalInfo, logDebug));

            // Debug-only timings stay off Flurry, so in that case the holder keeps only the
            // backend log timer.
            if(!logDebug)
            {
                // Track the event on Flurry for metrics
                _trackTimers.Add(AnalyticsApi.LogTimedEvent(@event, additionalInfo));
            }
        }

        /// <summary>
        /// Disposes each held timer in creation order. Callers should dispose the holder, for
        /// example with a using block, so the timed events end.
        /// </summary>
        public void Dispose()
        {
            foreach (var trackTimer in _trackTimers)
            {
                trackTimer.Dispose();
            }
        }
    }

    public static class MelvidexEventTracker
    {
        public static void Track(string action, Dictionary<string, string> additionalInfo)
        {
            // Track the event on App Center for backend crashes
            Microsoft.Azure.Mobile.Analytics.Analytics.TrackEvent(action, additionalInfo);

            // Track the event on Flurry for metrics
            AnalyticsApi.LogEvent(action, additionalInfo);
        }

        public static IDisposable TrackTime(ILogService logger, string @event, Dictionary<string, string> additionalInfo, bool logDebug)
        {
            return new TrackTimerHolder(logger, @event, additionalInfo, logDebug);
        }

        public static void Report(Exception exception = null, Dictionary<string, string> additionalInfo = null)
        {
            if (exception != null)
            {
                AnalyticsApi.LogError(exception);
                if (additionalInfo == null)
                    additionalInfo = new Dictionary<string, string>();

                // The entries go into the dictionary the caller passed in. Dictionary.Add throws
                // ArgumentException if exceptionMessage, exceptionType or stackLineOne is already
                // present.
                additionalInfo.Add("exceptionMessage", exception.Message);
                additionalInfo.Add("exceptionType", exception.GetType().ToString());
                if (!string.IsNullOrEmpty(exception.StackTrace))
                    additionalInfo.Add("stackLineOne", new StringReader(exception.StackTrace).ReadLine());
            }

            // This runs even when no exception is given. In that case additionalInfo can still be
            // null and is passed on unchanged.
            Track("LogFatal", additionalInfo);
        }
    }
}
