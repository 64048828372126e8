/*
 * Static holder for one semantic-logging listener that sends an EventSource's events to the
 * console and to a daily rolling file. StartTracing may be called once: it records the source,
 * enables every level and keyword, and attaches both sinks. StopTracing disables the source and
 * disposes the listener and the source. The static eventSource field guards against a second
 * start.
 */
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks;
using System;
using System.Diagnostics.Tracing;

namespace OmenFeedback.Utilities
{
    public static class FEEDBACKLogListener
    {
        private static readonly ObservableEventListener EventListener = new ObservableEventListener();
        private static EventSource eventSource;

        public static void StartTracing(EventSource eventSource, string filePath)
        {
            ThrowIfEventSourceIsNotNull();
            // The console sink defaults to JSON without indentation.
            StartTracingInternal(eventSource, filePath, new JsonEventTextFormatter(EventTextFormatting.None));
        }

        public static void StartTracing(EventSource eventSource, string filePath, IEventTextFormatter eventTextFormatter)
        {
            ThrowIfEventSourceIsNotNull();
            StartTracingInternal(eventSource, filePath, eventTextFormatter);
        }

        public static void StopTracing()
        {
            // Does nothing if tracing was never started. After a real stop the field stays set and
            // the shared listener is disposed, so tracing cannot be started again in this process.
            if (eventSource == null) return;
            EventListener.DisableEvents(eventSource);
            EventListener.Dispose();
            eventSource.Dispose();
        }

        private static void StartTracingInternal(EventSource eventSource, string filePath, IEventTextFormatter eventTextFormatter)
        {
            FEEDBACKLogListener.eventSource = eventSource;
            EventListener.EnableEvents(eventSource, EventLevel.LogAlways, EventKeywords.All);
            // The given formatter applies only to the console sink; the file sink below uses the
            // default formatter.
            EventListener.LogToConsole(eventTextFormatter);

            var timeStampPattern = "yyMMdd";

            // The file rolls daily and on reaching about 10 MB, with a yyMMdd stamp added to its
            // name.
            EventListener.LogToRollingFlatFile(
                fileName: filePath,                                 // log file path
                rollSizeKB: 10000,                                  // maximum file size per log file in kilobytes
                timestampPattern: timeStampPattern,                 // time format appended to the filename
                rollFileExistsBehavior: RollFileExistsBehavior.Increment,   // file roll behavior
                rollInterval: RollInterval.Day,                     // time period to roll the log on
                formatter: null,                                    // default formatter
                maxArchivedFiles: 14,                               // max number of flat files to retain
                isAsync: false                                      // write synchronously
            );
        }

        private static void ThrowIfEventSourceIsNotNull()
        {
            if (eventSource != null)
            {
                throw new InvalidOperationException("Tracing can not be started multiple times");
            }
        }
    }
}
