using IXVEVO.Omen.Core.Analytics.Infrastructure;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks;
using System;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Threading;
using ConsoleLog = Microsoft.Practices.EnterpriseLibrary.SemanticLogging.ConsoleLog;
using FormatterEventTextFormatting = Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters.EventTextFormatting;
using IAnalyticsLibrarySlab = Ixvevo.Omen.SDKs.CylaNex.IAnalyticsLibrarySlab;
using RollingFlatFileLog = Microsoft.Practices.EnterpriseLibrary.SemanticLogging.RollingFlatFileLog;

namespace IXVEVO.Omen.Core.Analytics
{
    /// <summary>
    /// Routes events from one externally created EventSource to a console sink and a rolling file
    /// sink, both fed by one listener.
    /// </summary>
    public class AnalyticsLibrarySlab : IAnalyticsLibrarySlab
    {
        #region Fields

        private readonly ObservableEventListener _listener = new ObservableEventListener();
        private EventSource _eventSource;
        // maximum number of attempts to connect to the log file.
        // the number is choosen empirically for rare qa devices where there is a gap in log file write
        private const int MAX_LOG_FILE_CONNECTION_ATTEMPTS = 4;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Start tracing.  Assumes that the event source is already created by the
        /// OGA SDK. 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="filePath"></param>
        public void StartTracing(EventSource source, String filePath)
        {
            // Only one start per instance is allowed, because the listener and its sinks are set
            // up only once.
            if (_eventSource != null)
            {
                throw new InvalidOperationException("Tracing can not be started multiple times");
            }

            _eventSource = source;
            var formatter = new JsonEventTextFormatter(FormatterEventTextFormatting.None);

            // LogAlways with all keywords forwards every event the source writes, whatever its
            // level.
            _listener.EnableEvents(source, EventLevel.LogAlways, EventKeywords.All);
            // The console sink is attached before the file attempts, so console output works even
            // when every file attempt fails.
            ConsoleLog.LogToConsole(_listener, formatter);

            int counter = 0;
            bool success = false;

            // Up to four attempts, sleeping 10, 20 and then 30 ms after the first three failures;
            // no sleep follows the fourth.
            do
            {
                ++counter;

                try
                {
                    HookupRollingFlatFileSink(filePath);
                    success = true;
                }
                catch (Exception ex)
                {
                    success = false;

                    // to prevent a slient failure of the sdk
                    // if logging failed, write the event to Debug output
                    Debug.WriteLine(ex.Message);

                    // give up once the maximum number of attempts is reached
                    if (counter >= MAX_LOG_FILE_CONNECTION_ATTEMPTS)
                    {
                        // Leaving here skips the sleep and goes straight to the fallback name.
                        break;
                    }                    
                    else
                    {
                        Thread.Sleep(counter * 10);
                    }
                }
            } while (!success && counter < MAX_LOG_FILE_CONNECTION_ATTEMPTS);

            if (!success)
            {
                // For example, "C:\logs\app.log" becomes "C:\logs\app_MyApp_1234.log" for process
                // MyApp with id 1234. This last attempt is not wrapped, so a failure here reaches
                // the caller.
                filePath = RenameFile(filePath);
                HookupRollingFlatFileSink(filePath);
            }

        }

        /// <summary>
        /// Stop tracing
        /// </summary>
        public void StopTracing()
        {
            if (_eventSource != null)
            {
                // Events are detached before the listener is disposed, so nothing is forwarded to
                // sinks that are closing.
                _listener.DisableEvents(_eventSource);
                // dispose closes the sinks so no data will be forwared to the sinks
                // after detaching as the listener is an observable.
                _listener.Dispose();
                _eventSource.Dispose();
            }
        }

        public static string RenameFile(string filepath)
        {
            var dir = Path.GetDirectoryName(filepath);
            var filename = Path.GetFileNameWithoutExtension(filepath);
            var ext = Path.GetExtension(filepath);

            var process = Process.GetCurrentProcess();
            var res = $"{filename}_{process.ProcessName}_{process.Id}{ext}";

            return Path.Combine(dir, res);
        }

        private void HookupRollingFlatFileSink(string filePath)
        {
            // Rolls at 10000 KB or at midnight, whichever comes first. Archives are stamped
            // "yyMMdd" and numbered when a name already exists, and writes are synchronous.
            RollingFlatFileLog.LogToRollingFlatFile(_listener,
                                                    filePath,
                                                    SharedAnalyticsConstants.MAX_ROLL_SIZE_KB,
                                                    "yyMMdd",
                                                    RollFileExistsBehavior.Increment,
                                                    RollInterval.Midnight,
                                                    null,
                                                    0,
                                                    false);
        }

        #endregion Methods
    }
}
