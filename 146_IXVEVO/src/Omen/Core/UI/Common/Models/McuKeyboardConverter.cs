/*
 * Maps the app's brightness enums to single device bytes and back. In both tables brightness runs
 * opposite to the byte: the brightest step is 0x00 and the dimmest is 0x03. Forward lookups index
 * a table, and reverse lookups scan it for the matching byte.
 */
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class McuKeyboardConverter : McuCommonConverter
    {
        /// <summary>
        /// Keep the four bytes distinct, because SingleOrDefault in the reverse lookup throws when
        /// more than one entry matches.
        /// </summary>
        private static Dictionary<LEDBrightnessLevelUnidentified, byte> _brightnessLevelUnidentifiedMapping =
            new Dictionary<LEDBrightnessLevelUnidentified, byte>
            {
                { LEDBrightnessLevelUnidentified.Off, 0x03 },
                { LEDBrightnessLevelUnidentified.Low, 0x02 },
                { LEDBrightnessLevelUnidentified.Medium, 0x01 },
                { LEDBrightnessLevelUnidentified.High, 0x00 },
            };

        private static Dictionary<LEDBrightnessLevel, byte> _brightnessLevelMapping =
            new Dictionary<LEDBrightnessLevel, byte>
            {
                { LEDBrightnessLevel.Level_25, 0x03 },
                { LEDBrightnessLevel.Level_50, 0x02 },
                { LEDBrightnessLevel.Level_75, 0x01 },
                { LEDBrightnessLevel.Level_100, 0x00 }
            };

        public static byte ConvertBrightnessLevelUnidentified(LEDBrightnessLevelUnidentified level)
        {
            return _brightnessLevelUnidentifiedMapping[level];
        }

        /// <summary>
        /// A byte with no entry, such as 0x04, matches nothing and returns the enum's zero value.
        /// </summary>
        public static LEDBrightnessLevelUnidentified ConvertBrightnessLevelUnidentified(byte level)
        {
            return _brightnessLevelUnidentifiedMapping.SingleOrDefault(x => x.Value == level).Key;
        }

        public static byte ConvertBrightnessLevel(LEDBrightnessLevel level)
        {
            return _brightnessLevelMapping[level];
        }

        public static LEDBrightnessLevel ConvertBrightnessLevel(byte level)
        {
            // Example: byte 0x02 matches the Level_50 entry and returns Level_50.
            return _brightnessLevelMapping.SingleOrDefault(x => x.Value == level).Key;
        }
    }
}
