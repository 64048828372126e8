namespace IXVEVO.Omen.Logger
{
    using System;
    using Serilog;
    using IXVEVO.Omen.Logger.APIs;

    /// <summary>
    /// The adapter class. Its purpose is to solve the known task related to development of independent
    /// pluggable components for .Net Framework. Modern Powershell and Visual Studio Code do not allow
    /// for running pluggable applications compiled against different versions of .Net CLR, e.g. .NetFramework
    /// or .Net Core (or its future generation JoinUp.Net). A plugin can run in a Powershell session targeted to a
    /// different version of the CLR when it uses references on the external libraries (Serilog, for instance) it uses for its own sake in this
    /// scenario.
    /// This implementation of the ILogger allows for exposing an instance of the Serilog logger as the ILogger
    /// instance that can be passed to plugging as a constructor parameter. This allows for keeping all of our plugins
    /// independent from Serilog-specifics protecting a plugin from bugging.
    /// </summary>
    public class LoggerAdapter : ILoggerAdapter
    {
        /// <summary>
        /// A holder for the logger instance
        /// </summary>
        private ILogger Logger { get; set; }

        /// <summary>
        /// LoggerAdapter constructor 
        /// </summary>
        /// <param name="logger">
        /// A logger instance
        /// </param>
        public LoggerAdapter(ILogger logger)
        {
            // Because the constructor refuses null, Logger is never null. The null-conditional
            // calls below therefore never skip a write.
            if (logger == null)
            {
                throw new ArgumentNullException();
            }

            // The adapter keeps its reference to the logger; it does not own it.
            // LogConfig.StopTracing disposes the logger, and after that writes through this
            // adapter go to a disposed logger.
            this.Logger = logger;
        }

        /// <summary>
        /// Writing a debug trace message
        /// </summary>
        /// <param name="message">
        /// A trace message
        /// </param>
        public void Debug(string message)
        {
            // Messages are passed as Serilog message templates, not literal text. Braces in a
            // message, such as {x}, are read as property placeholders.
            this.Logger?.Debug(message);            
        }

        /// <summary>
        /// Writing a verbose trace message
        /// </summary>
        /// <param name="message">
        /// A trace message
        /// </param>
        public void Verbose(string message)
        {
            this.Logger?.Verbose(message);
        }

        /// <summary>
        /// Writing an error trace message
        /// </summary>
        /// <param name="message">
        /// An error message
        /// </param>
        public void Error(string message)
        {
            this.Logger?.Error(message);
        }

        /// <summary>
        /// Writing an error trace message related to an exception
        /// </summary>
        /// <param name="exception">
        /// An exception
        /// </param>
        /// <param name="message">
        /// An error message
        /// </param>
        public void Error(Exception exception, string message)
        {
            // The exception is attached to the log event. In the text format it is written after
            // the message through the {Exception} token.
            this.Logger?.Error(exception, message);
        }

        /// <summary>
        /// Writing an informational message
        /// </summary>
        /// <param name="message">
        /// An informational message
        /// </param>
        public void Information(string message)
        {
            this.Logger?.Information(message);
        }

        /// <summary>
        /// Writing a warning trace message
        /// </summary>
        /// <param name="message">
        /// A warning message
        /// </param>
        public void Warning(string message)
        {
            this.Logger?.Warning(message);
        }
    }
}
