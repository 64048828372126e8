/*
 * Converts two app-side brightness enums to the lighting SDK's LightingBrightnessLv and back,
 * using one static lookup table per app enum. Forward conversions index a table directly. Reverse
 * conversions search the table's values for the single matching entry.
 */
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class McuGeneralConverter : McuCommonConverter
    {
        private static Dictionary<LEDBrightnessLevelUnidentified, LightingBrightnessLv>
            _brightnessLevelUnidentifiedMapping = new Dictionary<LEDBrightnessLevelUnidentified, LightingBrightnessLv>
            {
                { LEDBrightnessLevelUnidentified.Off, LightingBrightnessLv.Off },
                { LEDBrightnessLevelUnidentified.Low, LightingBrightnessLv.Low },
                { LEDBrightnessLevelUnidentified.Medium, LightingBrightnessLv.Medium },
                { LEDBrightnessLevelUnidentified.High, LightingBrightnessLv.High },
            };

        /// <summary>
        /// The percentage levels map in ascending order onto the four SDK steps, so Level_25 gives
        /// Off and Level_100 gives High.
        /// </summary>
        private static Dictionary<LEDBrightnessLevel, LightingBrightnessLv> _brightnessLevelMapping =
            new Dictionary<LEDBrightnessLevel, LightingBrightnessLv>
            {
                { LEDBrightnessLevel.Level_25, LightingBrightnessLv.Off },
                { LEDBrightnessLevel.Level_50, LightingBrightnessLv.Low },
                { LEDBrightnessLevel.Level_75, LightingBrightnessLv.Medium },
                { LEDBrightnessLevel.Level_100, LightingBrightnessLv.High }
            };

        /// <summary>
        /// Throws KeyNotFoundException for a level that has no entry, such as an enum value cast
        /// from an unlisted integer.
        /// </summary>
        public static LightingBrightnessLv ConvertBrightnessLevelUnidentified(LEDBrightnessLevelUnidentified level)
        {
            return _brightnessLevelUnidentifiedMapping[level];
        }

        public static LEDBrightnessLevelUnidentified ConvertBrightnessLevelUnidentified(LightingBrightnessLv level)
        {
            // When no entry holds the value, SingleOrDefault returns a default pair whose Key is
            // the enum's zero value instead of throwing.
            return _brightnessLevelUnidentifiedMapping.SingleOrDefault(x => x.Value == level).Key;
        }

        /// <summary>
        /// Indexes the table, so a level with no entry throws KeyNotFoundException.
        /// </summary>
        public static LightingBrightnessLv ConvertBrightnessLevel(LEDBrightnessLevel level)
        {
            return _brightnessLevelMapping[level];
        }

        public static LEDBrightnessLevel ConvertBrightnessLevel(LightingBrightnessLv level)
        {
            // Example: LightingBrightnessLv.Medium finds the Level_75 entry and returns Level_75.
            // An unmatched value falls back to the enum's zero value.
            return _brightnessLevelMapping.SingleOrDefault(x => x.Value == level).Key;
        }
    }
}
