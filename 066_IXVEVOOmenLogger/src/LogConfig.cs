namespace IXVEVO.Omen.Logger
{
    using Serilog;
    using Serilog.Events;
    using System;
    using System.Diagnostics;
    using System.IO;
    using IXVEVO.Omen.Logger.APIs;

    /// <summary>
    /// The main class for tracing
    /// </summary>
    public class LogConfig : ILogConfig
    {
        /// <summary>
        /// This is the overall format of our trace messages.
        /// We want a human readable timestamp down to second fraction, time zone offset, message level,
        /// configured enrichers and a message followed by possible exceptions. With the current
        /// configuration we get, for instance:
        /// 2020-11-09 08:02:01 -07:00 [DBG] [PID: 17420] [TID: 11] Starting Synchronizer
        /// 2020-11-09 08:02:01 -07:00 [DBG] [PID: 17420] [TID: 13] ProductID consumer is stared, consumer ID: ec6a1c27-81b5-403d-9767-d0a1d80c555d
        /// </summary>
        private const string TEMPLATE = "{Timestamp:yyyy-MM-dd HH:mm:ss.fffffff zzz} [{Level:u3}] [PID: {ProcessId}] [TID: {ThreadId}] {Message}{NewLine}{Exception}";

        /// <summary>
        /// By default, with 10MB size limit we can get about 100K lines long files which is excessive
        /// However, we cannot just wait till the app exits and logs all of the accumulated logs. We
        /// have to have our own rolling functionality. 10MB limit sounds reasonable since if we have
        /// about 24h daily logging, we can get up to 14 MB (10+4MB) per 24h. 
        /// </summary>
        public const int MAX_ROLL_SIZE_BYTES = 10000000; // 10MB

        /// <summary>
        /// Since the max file size is 10MB and we have a rolling algorithm, we can keep up to 14 days
        /// of tracing considering 24h daily logging and keeping only the last 14 archived files those
        /// not deleted
        /// </summary>
        public const int MAX_ARCHIVED_FILES = 14; // 14 days

        /// <summary>
        /// We are flushing a content of the internal memory buffer file to the disk once a certain time period passed
        /// </summary>
        public const int DEFAULT_FLUSH_TO_DISK_SEC = 30;

        /// <summary>
        /// A Serilog-type logger
        /// </summary>
        public LoggerConfiguration Configuration { get; private set; }

        /// <summary>
        /// A trace handler
        /// </summary>
        private ITrace Trace { get; set; } = null;

        /// <summary>
        /// A Serilog-type logger
        /// </summary>
        public Serilog.Core.Logger Logger { get; private set; }

        /// <summary>
        /// Start app tracing wirh Serilog -type log file. We are overriding ITrace interface members
        /// with this method.
        /// </summary>
        /// <param name="trace">
        /// A tracing instance
        /// </param>
        /// <param name="dataDirectory">
        /// A data directory to store a log file into
        /// </param>
        /// <param name="folder">
        /// A folder in dataDirectory
        /// </param>
        /// <param name="fileName">
        /// A log file name
        /// </param>
        /// <param name="flushToDiskSec">A flush to disk interval in seconds.</param>
        /// <param name="useJSONFormatter">Indicator to use json formatting in the log</param>
        /// <param name="allowVerbose">Indicator to allow for verbose logging</param>
        public void StartTracing(ITrace trace, string dataDirectory, string folder, string fileName, double flushToDiskSec = 30, bool useJSONFormatter = false, bool allowVerbose = false)
        {
            if (trace == null || fileName == null || dataDirectory == null || folder == null)
            {
                throw new ArgumentNullException();
            }

            if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(dataDirectory))
            {
                throw new ArgumentException();
            }

            // Combining folder with fileName first and then the result with dataDirectory gives
            // dataDirectory\folder\fileName. An empty folder is allowed and puts the file directly
            // in dataDirectory. A rooted folder or fileName makes Path.Combine drop the parts
            // before it.
            var file = Path.Combine(dataDirectory, Path.Combine(folder, fileName));

            // This overload always uses the default roll size and archive count. Only the other
            // overloads let a caller change them.
            this.StartTracing(trace, file, flushToDiskSec, useJSONFormatter, allowVerbose, MAX_ROLL_SIZE_BYTES, MAX_ARCHIVED_FILES);
        }

        /// <summary>
        /// Start app tracing wirh Serilog -type log file. We are overriding ITrace interface members
        /// with this method.
        /// </summary>
        /// <param name="trace">
        /// A tracing instance.
        /// </param>
        /// <param name="flushToDiskSec">A flush to disk interval in seconds.</param>
        /// <param name="fileName">
        /// The log file name
        /// </param>
        /// <param name="useJSONFormatter">Indicator to use json formatting in the log</param>
        /// <param name="allowVerbose">Indicator to allow for verbose logging</param>
        /// <param name="maxFileSize">Specifies the max file size in bytes </param>
        /// <param name="maxArchivedFiles">Specifies the maximum number of archived files to retain</param>
        public void StartTracing(ITrace trace, string fileName, double flushToDiskSec = 30, bool useJSONFormatter = false, bool allowVerbose = false, int maxFileSize = MAX_ROLL_SIZE_BYTES, int maxArchivedFiles = MAX_ARCHIVED_FILES)
        {
            // This check comes before the started-state check, so a null trace throws
            // ArgumentNullException even when tracing is already running.
            if (trace == null)
            {
                throw new ArgumentNullException();
            }

            // throw if Trace is not null
            this.ThrowIfEventSourceIsNotNull();

            // start file logging
            this.StartTracingInternal(trace, fileName, flushToDiskSec, useJSONFormatter, allowVerbose, maxFileSize, maxArchivedFiles);
        }

        /// <summary>
        /// Start app tracing wirh Serilog -type log file. We are overriding ITrace interface members
        /// with this method.
        /// </summary>
        /// <param name="flushToDiskSec">A flush to disk interval in seconds.</param>
        /// <param name="fileName">
        /// The log file name
        /// </param>
        /// <param name="useJSONFormatter">Indicator to use json formatting in the log</param>
        /// <param name="allowVerbose">Indicator to allow for verbose logging</param>
        /// <param name="maxFileSize">Specifies the max file size in bytes </param>
        /// <param name="maxArchivedFiles">Specifies the maximum number of archived files to retain</param>
        public void StartTracing(string fileName, double flushToDiskSec = 30, bool useJSONFormatter = false, bool allowVerbose = false, int maxFileSize = MAX_ROLL_SIZE_BYTES, int maxArchivedFiles = MAX_ARCHIVED_FILES)
        {
            // throw if Trace is not null
            this.ThrowIfEventSourceIsNotNull();

            // start file logging
            this.StartTracingInternal(null, fileName, flushToDiskSec, useJSONFormatter, allowVerbose, maxFileSize, maxArchivedFiles);
        }

        /// <summary>
        /// Stop tracing
        /// </summary>
        public void StopTracing()
        {
            // close an open log file
            this.Configuration = null;
            // Disposing the Serilog logger flushes the buffered file sink. Without it, up to one
            // flush interval of log lines can be lost when tracing stops.
            this.Logger?.Dispose();
            // Clearing Trace is what allows StartTracing to be called again, because
            // ThrowIfEventSourceIsNotNull checks only this property. The ITrace instance keeps its
            // adapter, so it cannot be initialized a second time.
            this.Trace = null;
            this.Logger = null;
        }

        /// <summary>
        /// Validation happens outside the try block, so bad arguments throw to the caller. Any
        /// failure while building the logger is swallowed, and tracing is then left not started.
        /// </summary>
        private void StartTracingInternal(ITrace trace, string fileName, double flushToDiskSec, bool useJSONFormatter, bool allowVerbose, int maxFileSize, int maxArchivedFiles)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException();
            }

            // Zero or negative limits are rejected here, before they reach the file sink. For
            // example, maxFileSize of 0 or maxArchivedFiles of -1 throws ArgumentException.
            if (string.IsNullOrWhiteSpace(fileName) || maxArchivedFiles <= 0 || maxFileSize <= 0)
            {
                throw new ArgumentException();
            }

            // A logger from an earlier start is flushed and closed before a new one is built.
            this.Logger?.Dispose();
            this.Logger = null;
           
            // If an exception is thrown after Configuration is assigned but before Logger is
            // created, Configuration stays set while Logger and Trace stay null. A later
            // StartTracing call then builds everything again.
            try
            {
                // Serilog is very flexible with configurations. Let's take a look at the config we use.
                // 1) Let's start with setting up a minimal log level ("trace") as "information"
                // Other possible options: debug, error, fatal, verbose, warning
                this.Configuration = new LoggerConfiguration()
                    .MinimumLevel.Information()
                    // 2) Then we need to call these enrichment methods that append thread ID and process ID to any trace message
                     .Enrich.WithThreadId()
                     .Enrich.WithProcessId()
                    // 3) This step tells Serilog when it should destruct an object it relplicates and clamps the length of replicated string or array
                    .Destructure.ToMaximumStringLength(1000);

                // 4) This step creates a sync that determines how our trace file will look and where it will be placed
                // In our case we want to use JSON format first and have to change MIN trace log to VERBOSE due to known bug when tracing multi-line texts
                // @see https://stackoverflow.com/questions/50441485/seri-64250-not-all-new-lines-are-shown-when-logging-with-serilog
                if (useJSONFormatter)
                {
                    // The sink accepts every level, so the logger's MinimumLevel is the only
                    // filter that applies. flushToDiskSec is not passed here; the interval is
                    // always DEFAULT_FLUSH_TO_DISK_SEC, which is 30 seconds. With shared set to
                    // false, only one process may write to the file.
                    this.Configuration.WriteTo.File(
                        new Serilog.Formatting.Json.JsonFormatter(null, false, null),
                        fileName,
                        LogEventLevel.Verbose,
                        fileSizeLimitBytes: maxFileSize,                        
                        buffered: true, 
                        shared: false,
                        flushToDiskInterval: TimeSpan.FromSeconds(DEFAULT_FLUSH_TO_DISK_SEC),
                        rollingInterval: RollingInterval.Day,
                        rollOnFileSizeLimit: true,
                        retainedFileCountLimit: maxArchivedFiles);

                }
                else
                {
                    // With daily rolling plus size rolling, Serilog adds the date to the file
                    // name, and a sequence suffix once a day's file exceeds maxFileSize.
                    // retainedFileCountLimit counts those rolled files, not days. At 10 MB each,
                    // 14 files cap disk use at about 140 MB.
                    this.Configuration.WriteTo.File(fileName,
                        LogEventLevel.Verbose,
                        TEMPLATE,
                        fileSizeLimitBytes: maxFileSize,
                        buffered: true, 
                        shared: false,
                        flushToDiskInterval: TimeSpan.FromSeconds(DEFAULT_FLUSH_TO_DISK_SEC),
                        rollingInterval: RollingInterval.Day,
                        rollOnFileSizeLimit: true,
                        retainedFileCountLimit: maxArchivedFiles);
                }

                // if we run in a debugger, we want to be able to see all the available trace details
                // Valid trace levels: Verbose < Debug < Information < Warning < Error < Fatal
                // Setting the level to Verbose level will show any message,
                // Setting the level to Debug will show any message with levels that are higher than or equal to Debug,
                // Setting the level to Information level will show any message with levels that are higher than or equal to Information,
                // Setting the level to Warning level will show any message with levels that are higher than or equal to Warning,
                // Setting the level to Error level will show any message with levels that are higher than or equal to Error,
                // Setting the level to Fatal level will show any message with levels that are higher than or equal to Fatal
                if (Debugger.IsAttached)
                {
                    // Outside a debugger the minimum level stays Information whatever allowVerbose
                    // says. That means Debug and Verbose calls from plugins are dropped.
                    if (allowVerbose)
                    {
                        // MinimumLevel must be changed before CreateLogger. Once the logger
                        // exists, changes to the configuration have no effect on it.
                        this.Configuration.MinimumLevel.Verbose();
                    }
                    else
                    {
                        this.Configuration.MinimumLevel.Debug();
                    }
                }

                // 5) Only after all per-sink levels set up we can create a root logger
                this.Logger = this.Configuration.CreateLogger();
                // Trace is set only after the logger is created successfully. When StartTracing is
                // called without a trace, Trace stays null, so the repeated-start guard does not
                // stop a second call; the old Logger is disposed before it is replaced.
                this.Trace = trace;

                // Setting up mapping between the above logger and its adapter that can be passed to any szPlugin
                // that prevents szPlugin from using tracing implementation specifics.
                trace?.Initialize(new LoggerAdapter(this.Logger));
            }
            catch
            {
                // eat exception if trace can not be established
            }
        }

        /// <summary>
        /// Throws an exception if event source still exists. This is to prohibit repeated attempts to start event tracing
        /// </summary>
        private void ThrowIfEventSourceIsNotNull()
        {
            // if is already tracing we can not call this method anymore
            if (this.Trace != null)
            {
                // The guard is based only on Trace, so it fires only for starts that passed a
                // trace instance.
                throw new InvalidOperationException("Tracing can not be started multiple times");
            }
        }
    }
}
