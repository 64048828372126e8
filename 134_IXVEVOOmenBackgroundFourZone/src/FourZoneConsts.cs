/*
 * Holds the storage key names, mode values and byte layout used to read and write zone colors,
 * plus a zone count worked out once from the keyboard lighting type.
 */
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Background.FourZone
{
    internal class FourZoneConsts
    {
        internal const string KeyFourZoneRoot = "FourZoneLighting";
        internal const string KeyFourZoneRootPath = "HKEY_CURRENT_USER\\SOFTWARE\\IXVEVO\\OMEN Ally\\FourZoneLighting";
        internal const string KeyModeName = "Mode";
        internal const string KeyDefaultModeName = "DefaultMode";
        internal const string KeyBrightnessName = "Brightness";
        internal const string KeyZoneName = "Z";
        /// <summary>
        /// These values are stored under DefaultMode and matched in UpdateFourZoneColors.
        /// </summary>
        internal const int StaticMode = 0;
        internal const int OffMode = 1;

        private static int? _zONE_NUM;
        internal const int ZONE_BASE = 0x00;
        /// <summary>
        /// Zone colors start at byte 25 of the color buffer, three bytes per zone, in red, green,
        /// blue order: zone 2 uses bytes 31, 32 and 33.
        /// </summary>
        internal const int COLOR_OFFSET = 25;
        internal const int BRIGHTNESS_OFFSET = 0;

        internal const int COLOR_NUM = 3;
        internal const int COLOR_R = 0;
        internal const int COLOR_G = 1;
        internal const int COLOR_B = 2;

        public static int ZONE_NUM
        {
            get
            {
                // Computed on first read and cached for the life of the process: one-zone keyboard
                // types give 1, and every other type gives 4.
                if (!_zONE_NUM.HasValue)
                {
                    _zONE_NUM = 4;
                    // default is 4 zone lighting
                    var kbType = StarmadeKeyboardHelper.KeyboardLightingType;
                    if (kbType == Core.Model.Device.Enums.NbKeyboardLightingType.OneZoneWithNumpad ||
                        kbType == Core.Model.Device.Enums.NbKeyboardLightingType.OneZoneWithoutNumpad)
                    {
                        _zONE_NUM = 1;
                    }
                    else
                    {
                        _zONE_NUM = 4;
                    }
                }

                return _zONE_NUM.Value;
            }
        }
    }
}
