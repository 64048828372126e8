/*
 * Holds compile-time constants for the audio lab view: key names, log and profile-change labels,
 * XAML resource and image URIs, equalizer band captions, dB scale labels and preset filter names.
 * The class has no access modifier, so it is internal and only its own assembly can use these
 * values. Because they are const fields, each value is copied into the calling code when it is
 * compiled, so a changed value only takes effect in callers that are rebuilt.
 */
namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    class AudioLabConstants
    {
        #region Audio

        /// <summary>
        /// Key names kept as plain strings; any data stored under one of these names cannot be
        /// found under a new spelling if it is renamed.
        /// </summary>
        public const string REG_KEY_AUDIOLAB = @"AudioLab";
        public const string REG_KEY_NAME = @"Name";
        public const string REG_KEY_VALUE = @"Value";
        public const string REG_KEY_DATAKEY = @"DataKey";
        public const string REG_KEY_SELECTED = @"Selected";
        public const string REG_KEY_EQONOFF = @"EQOnOff";
        public const string REG_KEY_ENCONOFF = @"ENCOnOff";
        public const string REG_KEY_SurroundONOFF = @"SurroundOnOff";

        /// <summary>
        /// GUID in braced text form; string equality is exact, so a comparison must use the same
        /// braces and casing.
        /// </summary>
        public const string HEADSET_GUID = "{947D0033-02A6-48FB-AD23-47407B97D158}";

        public const string TEXT_LOGPREFIX = @"HeadsetAudioLab";
        public const string TEXT_DEFAULT = @"Default";
        /// <summary>
        /// The spelling PROFIEL is part of these member names and must be used as it stands.
        /// </summary>
        public const string TEXT_PROFIELCHANGE_START = @"OnProfileChangedStart";
        public const string TEXT_PROFIELCHANGE_END = @"OnProfileChangedEnd";
        public const string TEXT_RESOURCE_DICTIONARY1 = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorAudioModule;component/Styles/AudioEqualizerPresetsStyle.xaml";
        public const string TEXT_RESOURCE_DICTIONARY2 = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorAudioModule;component/Styles/Audio10bandsStyle.xaml";
        public const string TEXT_POWEREDBYXEAR = "Powered by C-Media Xear™";

        /// <summary>
        /// Ten band captions in ascending order from 30 to 16K, with K written as text; they are
        /// display strings and nothing here parses them as numbers.
        /// </summary>
        public const string TEXT_BAND_30 = "30";
        public const string TEXT_BAND_60 = "60";
        public const string TEXT_BAND_120 = "120";
        public const string TEXT_BAND_250 = "250";
        public const string TEXT_BAND_500 = "500";
        public const string TEXT_BAND_1K = "1K";
        public const string TEXT_BAND_2K = "2K";
        public const string TEXT_BAND_4K = "4K";
        public const string TEXT_BAND_8K = "8K";
        public const string TEXT_BAND_16K = "16K";
        public const string TEXT_TIP = "i";

        public const string TEXT_PRESETMODEGROUPNAME = "Audio_Preset";
        public const string TEXT_CUSTOM = @"Custom";
        public const string TEXT_MASK_DELETE = @"DeleteMask";
        public const string TEXT_MASK_LEAVE = @"LeaveMask";
        public const string TEXT_MASK_DRIVERCHECK = @"DriverCheckMask";
        public const string TEXT_MASK_SAVECURRENTAS = @"SaveCurrentAsMask";

        public const string IMG_CMEDIALOGO = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/img_xear_logo@3x.png";
        public const string IMG_BANDHZBAR = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/Hz@3x.png";
        public const string IMG_SURROUND_OFF = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_surround sound_off@3x.png";
        /// <summary>
        /// Contains a {0} placeholder, so it must be passed through string.Format with the variant
        /// part first; used raw, the braces stay in the path, and IMG_ENC_ON works the same way.
        /// </summary>
        public const string IMG_SURROUND_ON = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/images/Surround/Icon_3D Surround Sound_{0}.png";
        public const string IMG_ENC_OFF = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_noise cancellation_off@3x.png";
        public const string IMG_ENC_ON = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/images/ENC/Icon_Environmental Noise Cancellation_{0}.png";
        public const string IMG_HEADPHONE_VOLUME_BAR = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/img_bar@3x.png";
        public const string IMG_HEADPHONE = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_headphone@3x.png";
        public const string IMG_HEADPHONE_MUTE = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_headphone_mute@3x.png";
        public const string IMG_MIC = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_mic@3x.png";
        public const string IMG_MIC_MUTE = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_mic_mute@3x.png";
        public const string IMG_SIDETONE = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_sidetone@3x.png";
        public const string IMG_SIDETONE_MUTE = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_sidetone_mute@3x.png";
        public const string IMG_SEPARATOR = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/Separator@3x.png";

        public const string IMG_ADD = "/IXVEVO.Omen.Core.UI.Common;component/Assets/button_add.png";

        /// <summary>
        /// These use the full pack form and point into the shared common UI assembly rather than
        /// the module assembly.
        /// </summary>
        public const string IMG_OMEN_DELETE = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_delete_hover@3x.png";
        public const string IMG_OMEN_DUPLICATE = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_duplicate@3x.png";
        public const string IMG_OMEN_EDIT = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_edit@3x.png";
        public const string IMG_OMEN_PRESET_FACTORY = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/factory.png";
        public const string IMG_OMEN_PRESET_USER = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/user.png";
        public const string IMG_TIP_CLOSE = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tooltip-close.png";
        public const string IMG_TIP_MESSAGE_BACKGROUND = @"/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_message@3x.png";

        /// <summary>
        /// The numeric range runs from 0 to 100, while the dB captions below read -10 to +10; the
        /// captions are text only, and nothing in this class converts one to the other.
        /// </summary>
        public const float VALUE_MAX = 100.0F;
        public const float VALUE_MIN = 0.0F;
        public const string VALUE_DB_MAX = @"+10";
        public const string VALUE_DB_MIN = @"-10";
        public const string VALUE_DB_UNIT = @"dB";
        /// <summary>
        /// Holds Hz, not dB, so go by the value rather than the name.
        /// </summary>
        public const string VALUE_DB_UNIT_TITLE = @"Hz";

        /// <summary>
        /// Preset filter names All, Factory and User; being strings, they match only with exact
        /// spelling and casing.
        /// </summary>
        public const string EQ_PRESET_MODE_ALL = @"All";
        public const string EQ_PRESET_MODE_FACTORY = @"Factory";
        public const string EQ_PRESET_MODE_USER = @"User";

        #endregion
    }
}
