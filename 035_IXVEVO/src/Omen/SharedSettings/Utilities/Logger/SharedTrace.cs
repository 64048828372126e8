/*
 * Exposes one lazily created, shared tracer for this library's logging; the private constructor
 * prevents other instances, and Lazy makes first-time creation thread-safe.
 */
using CommonLogger = IXVEVO.Omen.Logger;
using System;

namespace IXVEVO.Omen.SharedSettings.Utilities.Logger
{
    /// <summary>
    /// SharedTrace class
    /// </summary>
    public class SharedTrace : CommonLogger.Trace
    {
        public static SharedTrace Log => accessLog.Value;

        /// <summary>
        /// Singleton SharedTrace instance
        /// </summary>
        private SharedTrace()
        {
        }

        private static readonly Lazy<SharedTrace> accessLog = new Lazy<SharedTrace>(() =>
        {
            return new SharedTrace();
        });
    }

}
