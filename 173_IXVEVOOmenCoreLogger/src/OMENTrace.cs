namespace IXVEVO.Omen.Core.Logger
{
    using System;
    using IXVEVO.Omen.Logger;

    /// <summary>
    /// General application trace writer. Lazy&lt;T&gt; creates it on first Log access; later calls
    /// return that same object.
    /// </summary>
    public class OMENTrace : Trace
    {
        // Static lazy-loaded instance of OMENTrace
        private static readonly Lazy<OMENTrace> _log =
            new Lazy<OMENTrace>(() => new OMENTrace());

        // Private constructor
        private OMENTrace() : base() { }

        // Public static property to access the singleton instance
        public static OMENTrace Log => _log.Value;
    }
}
