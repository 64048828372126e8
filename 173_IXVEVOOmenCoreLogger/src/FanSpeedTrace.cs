namespace IXVEVO.Omen.Core.Logger
{
    using System;
    using IXVEVO.Omen.Logger;

    /// <summary>
    /// The private constructor keeps this the sole fan speed trace. Lazy&lt;T&gt; builds it on
    /// first Log access, once, across threads.
    /// </summary>
    public class FanSpeedTrace : Trace
    {
        // Static lazy-loaded instance of FanSpeedTrace
        private static readonly Lazy<FanSpeedTrace> _log =
            new Lazy<FanSpeedTrace>(() => new FanSpeedTrace());

        // Private constructor
        private FanSpeedTrace() : base() { }

        // Public static property to access the singleton instance
        public static FanSpeedTrace Log => _log.Value;
    }
}
