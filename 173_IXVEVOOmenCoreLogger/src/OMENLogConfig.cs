namespace IXVEVO.Omen.Core.Logger
{
    using System;
    using IXVEVO.Omen.Logger;

    /// <summary>
    /// General application log configuration shared process-wide. Lazy&lt;T&gt; defers construction
    /// until Instance is first read, and builds it once.
    /// </summary>
    public class OMENLogConfig : LogConfig
    {
        // Static lazy-loaded instance of OMENLogConfig
        private static readonly Lazy<OMENLogConfig> _instance =
            new Lazy<OMENLogConfig>(() => new OMENLogConfig());

        // Private constructor
        private OMENLogConfig() { }

        // Public static property to access the singleton instance
        public static OMENLogConfig Instance => _instance.Value;
    }
}
