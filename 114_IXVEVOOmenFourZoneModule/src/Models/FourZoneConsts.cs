/*
 * Holds the lighting module's shared constants, lazily built zone data and enums. Its contents are
 * WMI command values and buffer sizes, registry and profile-storage key names, analytics names,
 * button group names, and the byte layout of the BIOS color buffer. ZONE_NUM is resolved once from
 * the keyboard lighting type. It sizes the off-mode brush array here and bounds the per-zone loops
 * in FourZoneHelper, whose color offsets come from the MagHSA region.
 */
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    public class FourZoneConsts
    {
        #region OMEN Hardware Services (HSA) CMD
        public const int WMI_CMD_LED_LIGHTING_CONTROL = 0x20009;

        /// Request MODE & COLOR
        public const int WMI_CMD_TYPE_GET_MODE_COLOR = 0x02;
        /// Set MODE & COLOR
        public const int WMI_CMD_TYPE_SET_MODE_COLOR = 0x03;

        /// occupied data size of mode and color
        public const int WMI_DATA_SIZE_MODE_COLOR = 128;
        /// <summary>
        /// Length of the brightness buffer that FourZoneHelper.SetBrightnessAsync allocates; only
        /// its first byte is filled and the rest stay zero.
        /// </summary>
        public const int WMI_DATA_SIZE_MODE_BRIGHTNESS = 4;
        public const string SMBIOS_US_SKU_CONFIG = "#ABA";
        /// <summary>
        /// GetLocalizationCode reports JP when the system SKU contains this string anywhere; every
        /// other SKU, including a null or empty one, maps to US.
        /// </summary>
        public const string SMBIOS_JP_SKU_CONFIG = "#ABJ";
        public const int SMBIOS_CMD_LOCALIZATION_CODE_LEN = 3;
        #endregion

        #region Registry
        public const string KeyFourZoneRoot = "FourZoneLighting";
        /// <summary>
        /// The hive-qualified path is what FourZoneHelper hands to the registry writer and reader;
        /// the Temp variant names the same key without the hive prefix.
        /// </summary>
        public const string KeyFourZoneRootPath = @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\OMEN Ally\FourZoneLighting";
        public const string KeyFourZoneRootPathTemp = @"SOFTWARE\IXVEVO\OMEN Ally\FourZoneLighting";
        public const string KeyModeName = @"Mode";
        public const string KeyDefaultModeName = @"DefaultMode";
        /// <summary>
        /// Prefix of the per-zone color values: the zone index is appended, so a four-zone keyboard
        /// uses Z0 to Z3, each holding an RRGGBB integer.
        /// </summary>
        public const string KeyZoneName = "Z";
        #endregion Registry

        #region HPA
        public const string HpaModuleName = "Lighting4Zone";
        public const string HpaScreenName = "/lighting";
        public const string HpaStaticMode = "Static";
        public const string HpaOffMode = "Off";
        public const string HpaApplyClicked = "ApplyClicked";
        public const int HpaDefaultEventValue = 0;
        public enum HpaDimensions
        {
            ModuleName = 19,
            LightingMode = 31,
            AdvancedColor = 43
        }
        #endregion HPA

        private static int? _zONE_NUM;

        /// <summary>
        /// Number of the color zones supported by the keyboard
        /// </summary>
        public static int ZONE_NUM
        {
            get
            {
                // Resolved on the first read and cached, so a lighting type that changes later is
                // not picked up; the two one-zone types give 1 and every other type gives 4.
                if (!_zONE_NUM.HasValue)
                {
                    _zONE_NUM = 4;
                    var lighting = StarmadeKeyboardHelper.KeyboardLightingType;
                    switch (lighting)
                    {
                        case NbKeyboardLightingType.OneZoneWithoutNumpad:
                        case NbKeyboardLightingType.OneZoneWithNumpad:
                            _zONE_NUM = 1;
                            break;
                        default:
                            _zONE_NUM = 4;
                            break;
                    }
                }
                return _zONE_NUM.Value;
            }
        }

        private static SolidColorBrush[] _zoneDefaultColorsStaticMode;
        public static SolidColorBrush[] ZoneDefaultColorsStaticMode
        {
            get
            {
                // Fetched on the first read and kept in the field, so every later read returns the
                // same array instance and changing its elements affects all callers.
                _zoneDefaultColorsStaticMode ??= IXVEVO.Omen.Core.Model.Device.Models.FourZoneHelper.Get4ZoneDefaultData().StaticModeColorInfo;
                return _zoneDefaultColorsStaticMode;
            }
        }

        private static SolidColorBrush[] _zoneColorsOffMode;
        public static SolidColorBrush[] ZoneColorsOffMode
        {
            get
            {
                if (_zoneColorsOffMode == null)
                {
                    // Sized by ZONE_NUM on the first read and needs Application.Current with its
                    // resources; the as cast leaves null slots when the resource is not a
                    // SolidColorBrush, and every slot holds the same brush instance.
                    _zoneColorsOffMode = new SolidColorBrush[ZONE_NUM];
                    for (int i = 0; i < _zoneColorsOffMode.Length; i++)
                    {
                        _zoneColorsOffMode[i] = Application.Current.Resources["GreyishBrownColor"] as SolidColorBrush;
                    }
                }
                return _zoneColorsOffMode;
            }
        }

        public enum FourZoneModeSetting
        {
            Static,
            Off,
        }

        public enum FourZoneColorPickerSetting
        {
            Basic,
            Advanced,
            None,
        }

        public enum CommonButtons
        {
            Restore,
            Discard,
            Apply,
            Cancel
        }

        /// <summary>
        /// Zone values are zero-based, matching the zone indexes of the color arrays and the Z key
        /// suffixes, with None as -1 for no selection.
        /// </summary>
        public enum FourZoneGroup
        {
            None = -1,
            Zone1 = 0,
            Zone2 = 1,
            Zone3 = 2,
            Zone4 = 3,
        }

        public enum ColorPicker
        {
            Basic,
            Advanced,
        }

        public enum ZoneButtonEventType
        {
            Unknown,
            Click,
            MouseEnter,
            MouseLeave
        }

        #region Zone Button
        public const double BUTTON_SIZE_DELTA = 8;
        #endregion Zone Button

        #region Json
        public const string JSON_RETURN_CODE = "returnCode";
        public const string JSON_RETURN_DATA = "returnData";
        #endregion Json

        #region MultipleSelectionHelp
        /// <summary>
        /// Color select button group ID
        /// </summary>
        public const string COLOR_BUTTON_GROUP_NAME = "FourZoneColorBtn";

        /// <summary>
        /// Basic/Advanced button group
        /// </summary>
        public const string BASIC_ADVANCED_GROUP_NAME = "FourZoneBasicAdv";

        /// <summary>
        /// Mode button group
        /// </summary>
        public const string MODE_GROUP_NAME = "FourZoneMode";
        public const string MOUSE_EVENT_ENTER = "MouseEnter";
        public const string MOUSE_EVENT_LEAVE = "MouseLeave";
        #endregion MultitleSelectionHelp

        #region MagHSA
        /// <summary>
        /// SetColorAsync starts from RETURN_FAILED and keeps it when the current color buffer
        /// cannot be read.
        /// </summary>
        public const int RETURN_SUCCESS = 0;
        public const int RETURN_FAILED = -1;
        public const int ZONE_BASE = 0;
        /// <summary>
        /// Byte offset of zone 0's red value in the color buffer: zone i uses bytes COLOR_OFFSET +
        /// COLOR_NUM * i through +2 in R, G, B order, so zone index 3 occupies bytes 34 to 36 of
        /// the 128-byte buffer.
        /// </summary>
        public const int COLOR_OFFSET = 25;
        public const int BRIGHTNESS_OFFSET = 0;
        public const int COLOR_NUM = 3;
        public const int COLOR_R = 0;
        public const int COLOR_G = 1;
        public const int COLOR_B = 2;
        #endregion MagHSA
    }
}
