/*
 * String constants for the ArticunoLighting module: a source name, a Snowball source name, and key
 * names for stored lighting settings, each equal to its field name. As const fields, their values
 * are copied into the code that reads them at compile time, so a changed value reaches other
 * assemblies only once they are rebuilt.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Const
{
    public class RegistryConst
    {

        // Src name
        public const string ModuleName = "ArticunoLighting";

        // Src name for Snowball
        public const string SnowballModuleName = "SnowballLighting";

        // Module Registry Keys

        // Common
        public const string ModeName = "Mode";
        /// <summary>
        /// Key names are plain text, so changing a value makes it name a different key from one
        /// already stored under the old text.
        /// </summary>
        public const string StaticColor = "StaticColor";
        public const string Rotate = "Rotate";
        public const string DeviceType = "DeviceType";
        public const string Effect = "Effect";
        public const string Brightness = "Brightness";
        public const string SchemeTheme = "SchemeTheme";
        public const string Theme = "Theme";
        public const string AudioPulseMode = "AudioPulseMode";
        public const string SystemVitalsMode = "SystemVitalsMode";
        public const string SystemVitalsPresetMode = "SystemVitalsPresetMode";
        public const string CustomColors = "CustomColors";
        public const string Speed = "Speed";
        public const string Install = "Install";
        public const string Direction = "Direction";
        public const string FanCount = "FanCount";
        public const string ZoneNumber = "ZoneNumber";
        public const string LedCount = "LedCount";
        public const string IsEasyMode = "IsEasyMode";
        public const string LightingData = "LightingData";
    }
}
