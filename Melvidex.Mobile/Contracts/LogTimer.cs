/*
 * Times a block of work. The start time is captured at construction, and Dispose logs the elapsed
 * milliseconds, so wrap the work in a using statement.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Contracts
{
    public class LogTimer : IDisposable
    {
        private ILogService _log;
        private string _message;
        private DateTime _startDate;
        private Dictionary<string, string> _additionalInfo;
        private bool _logDebug;

        public LogTimer(ILogService log, string message, Dictionary<string, string> additionalInfo, bool logDebug = true)
        {
            _message = message;
            _log = log;
            // UTC keeps local clock shifts, such as daylight-saving changes, from distorting the
            // measured span.
            _startDate = DateTime.UtcNow;
            _additionalInfo = additionalInfo;
            _logDebug = logDebug;
        }

        /// <summary>
        /// Each call logs again with a fresh elapsed time, measured from the same start.
        /// </summary>
        public void Dispose()
        {
            var msg = "[TrackTime] Finished: " + _message +
                      $" took {DateTime.UtcNow.Subtract(_startDate).TotalMilliseconds}ms to complete";

            // logDebug defaults to true, so timings log at DEBUG unless the caller passes false
            // for INFO.
            if (_logDebug)
            {
                _log.TrackTimeFinished(LogLevel.DEBUG, msg, _additionalInfo);
            }
            else
            {
                _log.TrackTimeFinished(LogLevel.INFO, msg, _additionalInfo);
            }
        }
    }
}
