namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Const
{
	/// <summary>
	/// Audio Device Application Constants
	/// </summary>
	public class AudioDeviceConst
	{
		/// <summary>
		/// Registry Key: OMEN Ally Mindframe
		/// </summary>
		public const string RegMindframePath = @"SOFTWARE\IXVEVO\OMEN Ally\AccHeadSet";

		/// <summary>
		/// Registry Key: OMEN Ally Mindframe Zazu
		/// </summary>
		public const string RegMindframeZazuPath = @"SOFTWARE\IXVEVO\OMEN Ally\AccHeadSetZazu";

		/// <summary>
		/// Registry Key: OMEN Ally Somebra
		/// </summary>
		public const string RegSomBraPath = @"SOFTWARE\IXVEVO\OMEN Ally\AccHeadsetSombra";

		/// <summary>
		/// Registry Key: OMEN Ally Foghorn Leghorn
		/// </summary>
		public const string RegFoghornPath = @"SOFTWARE\IXVEVO\OMEN Ally\AccHeadsetFoghorn";

		/// <summary>
		/// Registry Key: OMEN Ally Pharah
		/// </summary>
		public const string RegPharahPath = @"SOFTWARE\IXVEVO\OMEN Ally\AccHeadsetPharah";

		/// <summary>
		/// Registry Key: OMEN Viper
		/// </summary>
		public const string RegViperPath = @"SOFTWARE\IXVEVO\OMEN Ally\AccSpeakerViper";

		/// <summary>
		/// Registry key, subfolder "Lighting"
		/// </summary>
		public const string RegLightingPath = "Lighting";

		/// <summary>
		/// Registry key LightingMode content
		/// </summary>
		public const string RegLightingModeKey = "LightingMode";

		/// <summary>
		/// Registry Value key
		/// </summary>
		public const string RegStaticModeKey = "Static";

		/// <summary>
		/// Registry Value key
		/// </summary>
		public const string RegColorShiftModeKey = "ColorShift";

		/// <summary>
		/// Registry Value key
		/// </summary>
		public const string RegBlinkingModeKey = "Blinking";

		/// <summary>
		/// Registry Value key
		/// </summary>
		public const string RegBrethingModeKey = "Breathing";

		/// <summary>
		/// Registry Value key
		/// </summary>
		public const string RegAudioModeKey = "Audio";

		/// <summary>
		/// Registry Value key
		/// </summary>
		public const string RegOffModeKey = "OFF";

		/// <summary>
		/// Registry Value key
		/// </summary>
		public const string RegBrightnessKey = "Brightness";

		/// <summary>
		/// Child key zone scheme
		/// </summary>
		protected const string RegSchemeKey = "Scheme";

		/// <summary>
		/// Child key show mode
		/// </summary>
		protected const string RegShowModeKey = "ShowMode";

		/// <summary>
		/// Show cooling og/off
		/// </summary>
		public const string RegCoolingOnOff = "CoolingOnOff";

		/// <summary>
		/// Show cooling level
		/// </summary>
		public const string RegCoolingLevel = "CoolingLevel";

		/// <summary>
		/// HEADSET GUID for audiolab
		/// </summary>
		public const string HEADSET_GUID = "{947D0033-02A6-48FB-AD23-47407B97D158}";

		/// <summary>
		/// headset mic model name
		/// </summary>
		public const string MicWave = "MicIn00Wave";

		/// <summary>
		/// Second headset microphone model name, kept alongside MicWave.
		/// </summary>
		public const string MicWave2 = "HeadSetIn00Wave";

		/// <summary>
		/// Audio Lab Registry Key
		/// </summary>
		public const string REG_KEY_AUDIOLAB = "AudioLab";

		/// <summary>
		/// string "Name" for reg key
		/// </summary>
		public const string REG_KEY_NAME = "Name";

		/// <summary>
		/// string "Value" for reg key
		/// </summary>
		public const string REG_KEY_VALUE = "Value";

		/// <summary>
		/// string "DataKey" for reg key
		/// </summary>
		public const string REG_KEY_DATAKEY = "DataKey";

		/// <summary>
		/// string "Selected" for reg key
		/// </summary>
		public const string REG_KEY_SELECTED = "Selected";

		/// <summary>
		/// reg key "EQOnOff" for EQ On/Off
		/// </summary>
		public const string REG_KEY_EQONOFF = "EQOnOff";

		/// <summary>
		/// reg key "ENCOnOff" for ENC On/Off
		/// </summary>
		public const string REG_KEY_ENCONOFF = "ENCOnOff";

		/// <summary>
		/// reg key "Surround" for Surround Sound on/off/auto
		/// </summary>
		public const string REG_KEY_SurroundONOFF = "SurroundOnOff";

		/// <summary>
		/// string "Settings" for reg key
		/// </summary>
		public const string REG_KEY_SETTINGS = "Settings";

		/// <summary>
		/// reg key "MicBeepOnOff" to turn on/off Beep when Headset is plugged in or removed
		/// </summary>
		public const string REG_KEY_MICBEEPONOFF = "MicBeepOnOff";

		/// <summary>
		/// technical log output prefix
		/// </summary>
		public  const string TEXT_LOGPREFIX = "HeadsetAudioLab";

		/// <summary>
		/// "Default" for log output in a few places
		/// </summary>
		public const string TEXT_DEFAULT = "Default";

		/// <summary>
		/// "OnProfileChangedStart" for log output in a few places
		/// </summary>
		public const string TEXT_PROFIELCHANGE_START = "OnProfileChangedStart";

		/// <summary>
		/// "OnProfileChangedEnd" for log output in a few places
		/// </summary>
		public const string TEXT_PROFIELCHANGE_END = "OnProfileChangedEnd";

		/// <summary>
		/// Factory default of Moonbat "Play Mic Beep" Checkbox
		/// </summary>
		public const bool FactoryEnableMicBeep = true;

		/// <summary>
		/// Factory default of EQ Control by OExexMode. Off until we find out the OEM UI Mode and meet both requirements.
		/// </summary>
		public const bool FactoryEQControlByOCC = false;

		/// <summary>
		/// Factory default of ENC. Off until we find out the OEM UI mode and meet both requirement
		/// </summary>
		public const bool FactoryENC = false;
	}
}
