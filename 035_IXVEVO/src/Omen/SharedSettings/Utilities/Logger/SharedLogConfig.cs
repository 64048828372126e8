using CommonLogger = IXVEVO.Omen.Logger;
using System;

namespace IXVEVO.Omen.SharedSettings.Utilities.Logger
{
    /// <summary>
    /// SharedLogConfig class
    /// </summary>
    public class SharedLogConfig : CommonLogger.LogConfig
    {
        /// <summary>
        /// Instance variable
        /// </summary>
        public static SharedLogConfig Instance => _instance.Value;

        /// <summary>
        /// Singleton SharedLogConfig instance
        /// </summary>
        private SharedLogConfig()
        {
        }

        /// <summary>
        /// Lazy's default thread-safe mode builds exactly one instance, even if Instance is first
        /// read from several threads at once.
        /// </summary>
        private static readonly Lazy<SharedLogConfig> _instance = new Lazy<SharedLogConfig>(() =>
        {
            return new SharedLogConfig();
        });
    }
}
