/*
 * Process-wide logger singleton: the private constructor blocks other instances, and Lazy creates
 * the single one thread-safely on first Log access.
 */
using IXVEVO.Omen.Logger;
using System;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal.Logger
{
    public class AnalyticsTrace : Trace
    {
        private AnalyticsTrace() { }
        static readonly Lazy<AnalyticsTrace> _log =
            new Lazy<AnalyticsTrace>(() => new AnalyticsTrace());
        public static AnalyticsTrace Log { get { return _log.Value; } }
    }
}
