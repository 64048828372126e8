/*
 * Formats log lines for the network booster code and passes them to the shared OMEN event source
 * at error, info or warning level. Each message reads prefix::class::caller followed by the text.
 * The class name comes from the type argument, and the caller name is supplied through
 * CallerMemberName.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.NetworkBoosterModule.Models;
using System;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.NetworkBoosterModule
{
    public static class LogWriter<T> where T : class
    {
        private static readonly string NETWORKBOOSTER_PREFIX = "NetworkBooster";

        /// <summary>
        /// Set once for each closed generic type, so LogWriter&lt;Foo&gt; always tags its lines
        /// with Foo.
        /// </summary>
        private static readonly string _className = typeof(T).Name;

        public static void log_error(Exception ex, [CallerMemberName] string funcname = "")
        {
            // Only the exception message is written; the stack trace and inner exceptions are left
            // out.
            OMENEventSource.Log.Error(LogWriter<T>.NETWORKBOOSTER_PREFIX + "::" + LogWriter<T>._className + "::" + funcname + " " + ex.Message);
        }

        public static void log_info(string desc, [CallerMemberName] string funcname = "")
        {
            OMENEventSource.Log.Info(LogWriter<T>.NETWORKBOOSTER_PREFIX + "::" + LogWriter<T>._className + "::" + funcname + " " + desc);
        }

        public static void log_warning(string desc, [CallerMemberName] string funcname = "")
        {
            OMENEventSource.Log.Warn(LogWriter<T>.NETWORKBOOSTER_PREFIX + "::" + LogWriter<T>._className + "::" + funcname + " " + desc);
        }
    }
}
