/*
 * Exposes one process-wide UnifiedLogConfig, built on first read of Instance through Lazy<T>, with
 * the private constructor blocking any other construction.
 */
using System;

namespace IXVEVO.UnifiedLogin.Utilities.Logger
{
    public class UnifiedLogConfig : IXVEVO.Omen.Logger.LogConfig
    {
        /// Used Lazy initialization.
        private static readonly Lazy<UnifiedLogConfig> _instance = new Lazy<UnifiedLogConfig>(() =>
        {
            return new UnifiedLogConfig();
        });

        public static UnifiedLogConfig Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        private UnifiedLogConfig() { }
    }
}
