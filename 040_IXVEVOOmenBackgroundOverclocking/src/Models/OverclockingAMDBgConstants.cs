/*
 * Holds the log prefix, registry location and value names, and the timings used by the AMD
 * background model. Delays are milliseconds passed to Thread.Sleep.
 */
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.Background.OverclockingAMDBg.Models
{
    internal class OverclockingAMDBgConstants
    {
        public const string AMDBGLOGPREFIX = "OverclockingAMDBg";
        public const string PRODUCTPROPERTY = "product";
        public const string CLASSNAMEOFWIN32_BASEBOARD = "Win32_BaseBoard";
        public const string REG_AMDOCPATH = @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\OMEN Ally\Over Clock AMD";
        public const string REG_AMDDEF = "AMDDef";
        public const string REG_AMDSET = "AMDSet";

        public const int THREAD_DELAY_LONG = 1000;
        public const int THREAD_DELAY_SHORT = 200;
        /// <summary>
        /// Bounds every retry loop in the model.
        /// </summary>
        public const int RETRY_TIMES = 5;
    }
}
