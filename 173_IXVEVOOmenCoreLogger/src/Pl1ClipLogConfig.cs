namespace IXVEVO.Omen.Core.Logger
{
    using System;
    using IXVEVO.Omen.Logger;

    /// <summary>
    /// Configuration for power limit clipping records. The private constructor forces callers
    /// through Instance, which Lazy&lt;T&gt; builds once.
    /// </summary>
    public class Pl1ClipLogConfig : LogConfig
    {
        // Static lazy-loaded instance of Pl1ClipLogConfig
        private static readonly Lazy<Pl1ClipLogConfig> _instance =
            new Lazy<Pl1ClipLogConfig>(() => new Pl1ClipLogConfig());

        // Private constructor
        private Pl1ClipLogConfig() { }

        // Public static property to access the singleton instance
        public static Pl1ClipLogConfig Instance => _instance.Value;
    }
}
