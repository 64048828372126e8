/*
 * Provides one lazily created instance per derived listener type. Each instance sends a single
 * EventSource's events to the console and to a daily rolling file. StartTracing may succeed only
 * once per instance; StopTracing disables and disposes both the listener and the source.
 */
using System.IO;
using System.Diagnostics.Tracing;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks;
using System;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public abstract class SingletonLogListener<T>
        where T : class, new()
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the instance on first access in a thread-safe way, and the static
        /// field is separate for each closed generic type.
        /// </summary>
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        private readonly ObservableEventListener _eventListener = new ObservableEventListener();

        private EventSource _eventSource;

        public static T Instance => _instance.Value;

        public void StartTracing(EventSource eventSource, string dataDirectory, string folder, string fileName, IEventTextFormatter eventTextFormatter)
        {
            ThrowIfEventSourceIsNotNull();

            // For example, ("C:\data", "logs", "omen.log") gives "C:\data\logs\omen.log".
            var filePath = Path.Combine(dataDirectory, Path.Combine(folder, fileName));

            StartTracingInternal(eventSource, filePath, eventTextFormatter);
        }

        public void StartTracing(EventSource eventSource, string dataDirectory, string folder, string fileName)
        {
            StartTracing(eventSource, dataDirectory, folder, fileName, new JsonEventTextFormatter());
        }

        public void StopTracing()
        {
            // If tracing never started, there is nothing to release. Because _eventSource is not
            // cleared afterwards, calling StartTracing again after a stop still throws.
            if (_eventSource == null)
            {
                return;
            }

            _eventListener.DisableEvents(_eventSource);
            _eventListener.Dispose();
            _eventSource.Dispose();
        }

        private void StartTracingInternal(EventSource eventSource, string filePath, IEventTextFormatter eventTextFormatter)
        {
            try
            {
                // The source is stored before anything else that can fail. Even if setup fails and
                // the exception is swallowed, later StartTracing calls are still rejected.
                _eventSource = eventSource;

                _eventListener.EnableEvents(eventSource, EventLevel.LogAlways, EventKeywords.All);

                ConsoleLog.LogToConsole(_eventListener, eventTextFormatter);

                // The file sink receives a null formatter, so the supplied formatter is used only
                // for the console sink. The file rolls daily or by size, and 14 archived files are
                // kept.
                _eventListener.LogToRollingFlatFile(
                    filePath,
                    10000, //10MB
                    "yyMMdd",
                    RollFileExistsBehavior.Increment,
                    RollInterval.Day,
                    null,
                    14);
            }
            catch
            {
                // ignored
            }
        }

        private void ThrowIfEventSourceIsNotNull()
        {
            if (_eventSource != null)
            {
                throw new InvalidOperationException("Tracing can not be started multiple times");
            }
        }

        protected SingletonLogListener()
        {
        }
    }
}
