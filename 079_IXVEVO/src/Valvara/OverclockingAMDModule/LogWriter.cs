/*
 * Static logging helper that builds each message as a fixed module tag, the name of type T, the
 * calling member's name (supplied through CallerMemberName) and the text, then sends it to the
 * shared event source at error, info or warning level.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.OverclockingAMDModule
{
    public static class LogWriter<T> where T : class
    {
        private static readonly string AMD_PREFIX = "OCAMD";
        /// <summary>
        /// Static fields of a generic class exist once for each closed type, so each T keeps its
        /// own cached name.
        /// </summary>
        private static readonly string _className = typeof(T).Name;

        public static void log_error(Exception ex, [CallerMemberName] string funcname = "")
        {
            // Only the exception's Message is logged. Example: T = Foo called from Bar gives
            // "OCAMD::Foo::Bar <message>".
            OMENEventSource.Log.Error($"{AMD_PREFIX}::{_className}::{funcname} {ex.Message}");
        }

        public static void log_info(string desc, [CallerMemberName] string funcname = "")
        {
            OMENEventSource.Log.Info($"{AMD_PREFIX}::{_className}::{funcname} {desc}");
        }

        public static void log_warning(string desc, [CallerMemberName] string funcname = "")
        {
            OMENEventSource.Log.Warn($"{AMD_PREFIX}::{_className}::{funcname} {desc}");
        }
    }
}
