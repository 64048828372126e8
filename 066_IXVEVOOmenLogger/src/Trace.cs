namespace IXVEVO.Omen.Logger
{    
    using System;
    using IXVEVO.Omen.Logger.APIs;

    /// <summary>
    /// An implementation of the ITrace that is used in a plugin to write its trace messages
    /// </summary>
    public class Trace : ITrace, IDisposable
    {
        /// <summary>
        /// A holder for a logger
        /// </summary>
        public ILoggerAdapter LoggerAdapter { get; private set; }

        /// <summary>
        /// Trace constructor
        /// </summary>
        public Trace()
        {
        }

        /// <summary>
        /// Assigns a logger adapter returned by the LogConfig.StartTracing method
        /// </summary>
        /// <param name="logger">
        /// A logger instance
        /// </param>
        public void Initialize(ILoggerAdapter logger)
        {
            // throw if the LoggerAdapter is not null
            if (logger == null)
            {
                // A null adapter is rejected here so that LoggerAdapter, once set, is always
                // usable.
                throw new ArgumentNullException();
            }

            // An instance can be initialized only once, and Dispose is the only way to clear it.
            // So a Trace passed to a second StartTracing will throw here, unless it was disposed
            // first.
            if (this.LoggerAdapter != null)
            {
                throw new InvalidOperationException("Tracing can not be started multiple times");
            }

            this.LoggerAdapter = logger;
        }

        /// <summary>
        /// Destroys a logger
        /// </summary>
        public void Dispose()
        {
            // Dispose only detaches this instance. The shared Serilog logger stays open, and later
            // calls here become no-ops.
            this.LoggerAdapter = null;
        }

        /// <summary>
        /// Writing a debug trace message
        /// </summary>
        /// <param name="message">
        /// A trace message
        /// </param>
        public void Debug(string message)
        {
            // Every write method quietly does nothing until Initialize has run. A plugin can
            // therefore log before tracing starts without getting an error.
            this.LoggerAdapter?.Debug(message);
        }

        /// <summary>
        /// Writing a verbose trace message
        /// </summary>
        /// <param name="message">
        /// A trace message
        /// </param>
        public void Verbose(string message)
        {
            this.LoggerAdapter?.Verbose(message);
        }

        /// <summary>
        /// Writing a verbose trace message
        /// </summary>
        /// <param name="message">
        /// A trace message
        /// </param>
        public void Verb(string message)
        {
            // This is the same as Verbose. Both are written only when a debugger is attached and
            // allowVerbose was set.
            this.LoggerAdapter?.Verbose(message);
        }

        /// <summary>
        /// Writing an error trace message
        /// </summary>
        /// <param name="message">
        /// An error message
        /// </param>
        public void Error(string message)
        {
            this.LoggerAdapter?.Error(message);
        }

        /// <summary>
        /// Writing an error trace message related to an exception
        /// </summary>
        /// <param name="ex">
        /// An exception
        /// </param>
        /// <param name="message">
        /// An error message
        /// </param>
        public void Error(Exception ex, string message)
        {
            this.LoggerAdapter?.Error(ex, message);
        }

        /// <summary>
        /// Writing an informational message
        /// </summary>
        /// <param name="message">
        /// An informational message
        /// </param>
        public void Info(string message)
        {
            this.LoggerAdapter?.Information(message);            
        }

        /// <summary>
        /// Writing a warning trace message
        /// </summary>
        /// <param name="message">
        /// A warning message
        /// </param>
        public void Warn(string message)
        {
            this.LoggerAdapter?.Warning(message);
        }
    }
}
