namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Values shared by the callers of OmenHsaClient and its BIOS WMI commands.
    /// </summary>
    public static class OmenHsaConsts
    {
        /// <summary>
        /// Application property key; it holds true when the last call failed because the
        /// capability module could not be loaded.
        /// </summary>
        public const string CAP_MODULE_CANT_LOAD = "CAP_MODULE_CANT_LOAD";

        /// <summary>
        /// HRESULT of a failed module load (HRESULT_FROM_WIN32(ERROR_MOD_NOT_FOUND)).
        /// </summary>
        public const int CAP_MODULE_CANT_LOAD_ERROR = unchecked((int)0x8007007E);

        public enum SystemType
        {
            CPU,
            GPU
        }

        /// <summary>
        /// A power limit byte with this value tells the BIOS to use its default.
        /// </summary>
        public enum SetDefaultValue : byte
        {
            SET_DEFAULT = 0xFF
        }

        public static class SystemInfoDataIndex
        {
            public const int Index_0 = 0;
            public const int Index_1 = 1;
            public const int Index_2 = 2;
            public const int Index_3 = 3;
        }

        public static class WmiCommandThermalThrottlingConsts
        {
            public const byte GET_THERMAL_THROTTLING_CMD = 0x00;
            public const byte GET_THERMAL_THROTTLING_SUB_CMD = 0x04;
        }
    }
}
