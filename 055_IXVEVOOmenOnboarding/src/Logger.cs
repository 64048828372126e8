using System.Runtime.CompilerServices;


namespace IXVEVO.Omen.Onboarding
{
    /// <summary>
    /// A delegate to use with passing a logger into the Onboarding library.
    /// </summary>
    /// <param name="message">The contents of the message.</param>
    public delegate void LogError(string message);
    
    /// <summary>
    /// A delegate to use with passing a logger into the Onboarding library.
    /// </summary>
    /// <param name="message">The contents of the message.</param>
    public delegate void LogInfo(string message);

    /// <summary>
    /// Provides a way to log information via the Onboarding class. Assign the LogError and LogInfo event handler to your own logger to enable logging from the Onboarding library.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Assign the LogError to your own logger to enable logging from the Onboarding library.
        /// </summary>
        public static LogError LogError;
        /// <summary>
        /// Assign the LogInfo to your own logger to enable logging from the Onboarding library.
        /// </summary>
        public static LogInfo LogInfo;

        internal static void LogErrorInternal(string message, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogError?.Invoke($"{sourceFilePath}#{sourceLineNumber}::{callerMemberName} ERROR - {message}");
        }
        internal static void LogInfoInternal(string message, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            LogInfo?.Invoke($"{sourceFilePath}#{sourceLineNumber}::{callerMemberName} INFO - {message}");
        }
    }
}
