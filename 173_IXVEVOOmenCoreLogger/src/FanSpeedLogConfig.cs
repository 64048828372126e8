namespace IXVEVO.Omen.Core.Logger
{
    using System;
    using IXVEVO.Omen.Logger;

    /// <summary>
    /// Only one instance exists per process. Lazy&lt;T&gt; with default mode is thread-safe, so
    /// concurrent first calls still construct it once.
    /// </summary>
    public class FanSpeedLogConfig : LogConfig
    {
        // Static lazy-loaded instance of FanSpeedLogConfig
        private static readonly Lazy<FanSpeedLogConfig> _instance =
            new Lazy<FanSpeedLogConfig>(() => new FanSpeedLogConfig());

        // Private constructor
        private FanSpeedLogConfig() { }

        // Public static property to access the singleton instance
        public static FanSpeedLogConfig Instance => _instance.Value;
    }
}
