/*
 * Stores three maximized flags through the read and write helpers inherited from OCCCommonStore,
 * with one key name per flag. Each property calls the base helper on every get or set and keeps no
 * field of its own.
 */
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Properties
{
    public class SettingsStore : OCCCommonStore
    {
        /// <summary>
        /// These strings are the stored value names, so each must stay distinct; two properties
        /// sharing one key would overwrite each other's flag.
        /// </summary>
        internal const string IS_DYNAMIC_MAXIMIZED_REG_KEY = "IsDynamicMaximized";
        internal const string IS_SERVICES_MAXIMIZED_REG_KEY = "IsServicesMaximized";
        internal const string IS_GEAR_MAXIMIZED_REG_KEY = "IsGearMaximized";

        protected static object _lock = new object();

        public SettingsStore()
        {
        }

        public bool IsDynamicMaximized
        {
            get
            {
                // Supplies true as the fallback argument to the base reader, as the other two
                // getters also do.
                return ReadValueFromReg(IS_DYNAMIC_MAXIMIZED_REG_KEY, true);
            }
            set
            {
                WriteValueToReg(IS_DYNAMIC_MAXIMIZED_REG_KEY, value);
            }
        }

        public bool IsServicesMaximized
        {
            get
            {
                return ReadValueFromReg(IS_SERVICES_MAXIMIZED_REG_KEY, true);
            }
            set
            {
                WriteValueToReg(IS_SERVICES_MAXIMIZED_REG_KEY, value);
            }
        }

        public bool IsGearMaximized
        {
            get
            {
                return ReadValueFromReg(IS_GEAR_MAXIMIZED_REG_KEY, true);
            }
            set
            {
                WriteValueToReg(IS_GEAR_MAXIMIZED_REG_KEY, value);
            }
        }
    }
}
