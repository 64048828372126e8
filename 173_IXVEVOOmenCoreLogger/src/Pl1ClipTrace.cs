namespace IXVEVO.Omen.Core.Logger
{
    using System;
    using IXVEVO.Omen.Logger;

    /// <summary>
    /// Trace writer for power limit clipping records. Lazy&lt;T&gt; ensures a single instance,
    /// created on first Log access, thread-safely.
    /// </summary>
    public class Pl1ClipTrace : Trace
    {
        // Static lazy-loaded instance of Pl1ClipTrace
        private static readonly Lazy<Pl1ClipTrace> _log =
            new Lazy<Pl1ClipTrace>(() => new Pl1ClipTrace());

        // Private constructor
        private Pl1ClipTrace() : base() { }

        // Public static property to access the singleton instance
        public static Pl1ClipTrace Log => _log.Value;
    }
}
