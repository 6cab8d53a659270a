/*
 * Writes log lines through the platform log service, resolved from DependencyService, and forwards
 * events to MelvidexEventTracker. Info, warning and error messages are timestamped for the local
 * log and also sent to the tracker with an ISO 8601 time. Fatal messages go to the local log and
 * to the tracker's Report call. Track and TrackTime add key/value data, which is logged one entry
 * per line. Constructing an instance also stores it in a static property, so the static helper can
 * log fatal errors without an injected instance.
 */
using Melvidex.Mobile.Constants;
using Melvidex.Mobile.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Melvidex.Mobile.Services
{
    public class LogService : ILogService
    {
        // This is the only place that should (ab)use these static properties.
        public static LogService _staticLoggerForLimitedUsePlease { private get; set; }

        /// <summary>
        /// Logs a fatal error through the static instance if one exists and swallows any exception,
        /// so a logging failure never reaches the caller.
        /// </summary>
        public static void TryLogFatalSpecialLocations(string message, Exception ex = null)
        {
            try
            {
                if (_staticLoggerForLimitedUsePlease != null)
                {
                    _staticLoggerForLimitedUsePlease.LogFatal(message, ex);
                }
            }
            catch
            {
                //not much we can do
            }
        }
        public static TextWriter Console
        {
            get
            {
                // The platform log service is resolved again on every access rather than cached.
                var platformLogService = DependencyService.Get<IPlatformLogService>();
                return platformLogService.TraceWriter;
            }
        }

        public LogService()
        {
            LogService._staticLoggerForLimitedUsePlease = this;
        }

        public TextWriter TraceWriter
        {
            get
            {
                var platformLogService = DependencyService.Get<IPlatformLogService>();
                return platformLogService.TraceWriter;
            }
        }


        /// <summary>
        /// Writes the message, then one extra line per dictionary entry, indented by two tabs, all
        /// at the same level.
        /// </summary>
        void Log(LogLevel level, string message, Dictionary<string, string> additonalInfo = null)
        {
            var platformLogService = DependencyService.Get<IPlatformLogService>();
            platformLogService.PlatformLog(level, message);
            
            if (additonalInfo != null)
            {
                foreach (var tag in additonalInfo.Keys)
                {
                    platformLogService.PlatformLog(level, $"\t\tadditonalInfo[{tag}] {additonalInfo[tag]}");
                }
            }
        }

        private const string LogDateTimeStringFormat = "HH:mm:ss.fffffff";

        /// <summary>
        /// Prefixes the time of day with seven fractional digits; for example, 13:05:07.1234567
        /// gives "[13:05:07.1234567] message".
        /// </summary>
        private static string AddTime(string message, DateTime datetime)
        {
            return $"[{datetime.ToString(LogDateTimeStringFormat)}] " + message;
        }

        private void LogAndTrack(DateTime datetime, LogLevel logLevel, string trackIdentifier, string message)
        {
            // The local log gets the timestamped text, while the tracker receives the bare message
            // plus the time as an ISO 8601 round-trip string.
            Log(logLevel, AddTime(message, datetime));
            MelvidexEventTracker.Track(
                trackIdentifier,
                new Dictionary<string, string>
                {
                    { "message", message },
                    { "time", datetime.ToString("o") }
                }
            );
        }

        public void LogDebug(string message)
        {
        }

        public void LogInfo(string message)
        {
            LogAndTrack(DateTime.UtcNow, LogLevel.INFO, "LogInfo", message);
        }

        public void LogWarning(string message)
        {
            LogAndTrack(DateTime.UtcNow, LogLevel.WARNING, "LogWarning", message);
        }

        public void LogError(string message)
        {
            LogAndTrack(DateTime.UtcNow, LogLevel.ERROR, "LogError", message);
        }

        public void LogFatal(string message, Exception exception = null)
        {
            // The timestamp is added first, and the exception's full ToString text is appended
            // when one is given.
            message = AddTime(message, DateTime.UtcNow);
            if (exception != null)
            {
                Log(LogLevel.FATAL, $"{message}.  Exception:{exception}");
            }
            else
            {
                Log(LogLevel.FATAL, $"{message}.");
            }

            MelvidexEventTracker.Report(exception);
        }

        public async Task Track(string action)
        {
            await Track(action, null);
        }

        public async Task Track(string action, Dictionary<string, string> additionalInfo)
        {
            Log(LogLevel.INFO, "Track: " + AddTime(action, DateTime.UtcNow), additionalInfo);

            if (additionalInfo == null)
            {
                additionalInfo = new Dictionary<string, string>();
            }

            // An "action" key supplied by the caller is kept; otherwise the action name is added,
            // which also changes the caller's dictionary.
            if (!additionalInfo.ContainsKey("action"))
            {
                additionalInfo.Add("action", action);
            }

            try
            {
                // The tracker call runs on a separate task that is not awaited, so this method
                // returns before the call finishes; failures inside it are logged as errors
                // instead of being thrown.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        MelvidexEventTracker.Track("Action", additionalInfo);
                    }
                    catch (Exception ex)
                    {
                        LogError($"Error from Insights.Track(). {ex}");
                    }
                });
            }
            catch (Exception ex)
            {
                LogError($"Error from XamarinInsightsService.Track(). {ex}");
            }
        }

        public IDisposable TrackTime(string @event, bool logDebug, Dictionary<string, string> additionalInfo = null)
        {
            if (additionalInfo == null)
            {
                additionalInfo = new Dictionary<string, string>();
            }

            // Dictionary.Add throws if the caller's dictionary already holds "startTime". This
            // happens before the try block, so that exception reaches the caller.
            additionalInfo.Add("startTime", DateTime.UtcNow.ToString("o"));

            Log(LogLevel.INFO, "[TrackTime] START: " + @event, additionalInfo);

            try
            {
                // Returns the tracker's disposable, or null when starting the timing throws.
                return MelvidexEventTracker.TrackTime(this, @event, additionalInfo, logDebug);
            }
            catch (Exception ex)
            {
                LogError($"Error from XamarinInsightsService.TrackTime(). {ex}");
                return null;
            }
        }

        public void TrackTimeFinished(LogLevel level, string message, Dictionary<string, string> additonalInfo)
        {
            // The dictionary must be non-null and must not already hold "finishTime", or the call
            // throws.
            additonalInfo.Add("finishTime", DateTime.UtcNow.ToString("o"));
            Log(level, message, additonalInfo);
        }

        public void LogNetworkIssue(bool melvidexServerFailiure, Exception ex)
        {
            var networkInfoService = DependencyService.Get<INetworkInfoService>();
            // The flag only picks the prefix: true gives "MelvidexHeartbeat Issue." and false
            // gives "GoogleHeartbeat Issue.". The platform network info and the exception follow.
            LogError($"{(melvidexServerFailiure ? "Melvidex" : "Google")}Heartbeat Issue.\nNetwork Info: {networkInfoService.GetInfo()}\nex: {ex}");
        }
    }
}
