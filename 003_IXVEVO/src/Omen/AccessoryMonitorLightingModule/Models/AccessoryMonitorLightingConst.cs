/*
 * Holds the shared constants of the monitor lighting module: Prism region names, message keys, a
 * registry subkey path and value name for the last static color, custom-color indices, lighting
 * mode codes, brightness ceilings and delay values. Every member is a compile-time const, so
 * assemblies that use them bake the values in when they are built.
 */
namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models {
    public class AccessoryMonitorLightingConst {
        public const string LightingData = "LightingData";
        public const string TurbulenceLightingRegion = "TurbulenceLightingRegion";
        public const string JawaLightingRegion = "JawaLightingRegion";
        public const string EwokLightingRegion = "EwokLightingRegion";
        public const string KimuraLightingRegion = "KimuraLightingRegion";
        public const string MewLightingRegion = "MewLightingRegion";
        public const string CrashLightingRegion = "CrashLightingRegion";
        public const string SpikeLightingRegion = "SpikeLightingRegion";
        public const string SlyLightingRegion = "SlyLightingRegion";
        public const string MegaDriveLightingRegion = "MegaDriveLightingRegion";
        /// <summary>
        /// The string value carries a Monitor prefix that the member name lacks, and lookups match
        /// on the value, not the name.
        /// </summary>
        public const string StaticColorPickerRegion = "MonitorStaticColorPickerRegion";
        public const string DeviceDoNotAvailable = "Device Do Not Available";
        public const string VCPSetMessage = "VCP Set Message";
        public const string VCPGetMessage = "VCP Get Message";
        /// <summary>
        /// Verbatim string, so each backslash is literal; the path ends in a backslash.
        /// </summary>
        public const string KeyOMENAlly = @"SOFTWARE\IXVEVO\OMEN Ally\";
        public const string KeyLastStaticColor = "LastStaticColor";
        public const int CustomColorIndex = 7;
        /// <summary>
        /// The Ewok index is one above the shared index 7, and EwokDigitCustomColor below is
        /// likewise one above DigitCustomColor.
        /// </summary>
        public const int EwokCustomColorIndex = 8;

        
        public const uint DefineDigits = 0x700;
        public const uint DigitStatic = 0x300;
        public const uint DigitRandomColor = 0x400;
        public const uint DigitFade = 0x100;
        public const uint DigitBreathing = 0x600;
        public const uint DigitTaskLight = 0x200;
        public const uint DigitCustomColor = 0x308;
        public const uint EwokDigitCustomColor = 0x309;
        public const uint DigitLightingOff = 0x00;
        public const uint DigitBrightness = 0x800;
        public const uint DigitScreenGlow = 0x02;
        public const uint MaxLEDBrightness = 9U;
        public const uint JawaMaxLEDBrightness = 10U;
        public const int DelayTime = 40;
        public const int JawaDelayTime = 60;
        public const string LightingRefresh = "LightingRefresh";
    }
}
