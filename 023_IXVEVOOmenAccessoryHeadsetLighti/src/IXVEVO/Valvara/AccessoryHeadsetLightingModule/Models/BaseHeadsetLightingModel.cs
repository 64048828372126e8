/*
 * Defines the contract for headset and speaker lighting models and an abstract base that keeps
 * lighting settings in storage and tracks edits. LoadUserSettings builds BackupData from factory
 * defaults, the derived class's initial colors and any stored per-mode values, while
 * SaveUserSettings writes the active mode's data back. SaveData holds the edited state, and
 * GetCommonBtnStatus compares it with BackupData. Derived classes supply
 * SetInitializeLightingColor and must set _headsetInfoData and _storage before loading or saving,
 * since both paths read them. ThemeColorTable loads theme color lists once, from a JSON resource
 * embedded in the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;

using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Data;
using IXVEVO.Omen.Core.UI.Common.Models.AudioDevice;

using Newtonsoft.Json;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Models
{
    public interface IAccessoryHeadsetLightingControlModel
    {
        bool HeadsetAttached
        {
            get;
            set;
        }

        HeadsetInformation HeadseInfo
        {
            get;
        }

        LightingData FactoryData
        {
            get;
        }

        LightingData BackupData
        {
            get;
            set;
        }

        LightingData SaveData
        {
            get;
            set;
        }

        void Initialize(HeadsetInformation headsetInfo);

        void LoadUserSettings();

        void SaveUserSettings(HeadsetLightingData headsetSettings, bool saveLightingMode = true);

        bool IsProfileChanged
        {
            get;
            set;
        }

        Task<HeadSetErrorCode> SetHeadsetLED(HeadsetLightingData headsetSettings);

        ResourceDictionary GetResourceDictionary();

        void GetFWHIDInfo();

        Dictionary<KeyboardLightingConsts.KbThemes, List<string>> ThemeColorTable
        {
            get;
        }

        bool GetCommonBtnStatus();

        AccessoryType GetHeadsetType();
    }

    public interface IAccessorySpeakerLightingControlModel : IAccessoryHeadsetLightingControlModel
    {
        Task StoreToFlash();
    }

    public enum HeadsetLightingModesEnum
    {
        Animation = 0,
        Static = 1,
        Off = 2
    }

    /// <summary>
    /// Holds the storage and change-tracking logic for a headset type; the abstract color hook is
    /// left to each derived model.
    /// </summary>
    public abstract class BaseHeadsetLightingModel
    {
        protected const string PRODUCT_NUMBER_ZAZU_BLACK = "6MF35AA";
        protected const string PRODUCT_NUMBER_ZAZU_WHITE = "6MF36AA";
        protected const string staticThemesColorJSONFilePath = "IXVEVO.Omen.AccessoryHeadsetLightingModule.JSON.DefaultColorThemes.json";

        protected HeadsetInformation _headsetInfoData;
        protected IStorage _storage;

        protected const double colorGShift = 0.4823529411764706;
        protected const double colorBShift = 0.29411764705882354;
        private Dictionary<KeyboardLightingConsts.KbThemes, List<string>> _themeColorTable;

        /// <summary>
        /// LoadUserSettings calls this on the copied defaults before any stored values are applied,
        /// so stored values take priority over these initial colors.
        /// </summary>
        protected abstract void SetInitializeLightingColor(LightingData lightingSet);

        protected string GetHeadsetRegRootPath()
        {
            return AudioDeviceStorageHelper.GetStoragePath(_headsetInfoData.HeadsetType, true);
        }

        public ResourceDictionary GetResourceDictionary()
        {
            // Each call builds a new dictionary that loads the module's headset styles XAML
            // through a pack URI.
            return new ResourceDictionary
            {
                Source = new Uri(
                    "pack://application:,,,/IXVEVO.Omen.AccessoryHeadsetLightingModule;component/Styles/AccessoryHeadSetStyles.xaml",
                    UriKind.RelativeOrAbsolute)
            };
        }

        public bool HeadsetAttached
        {
            get;
            set;
        }

        public virtual HeadsetInformation HeadseInfo
        {
            get
            {
                return _headsetInfoData;
            }
        }
        public LightingData FactoryData
        {
            get
            {
                // Rebuilt from the headset type on every read, so callers get defaults for the
                // current HeadseInfo.
                var ret = LightingData.GetDefaultLightingData(HeadseInfo.HeadsetType);
                return ret;
            }
        }

        public LightingData BackupData
        {
            get;
            set;
        }

        public LightingData SaveData
        {
            get;
            set;
        }

        public bool IsProfileChanged
        {
            get;
            set;
        }

        public void LoadUserSettings()
        {
            // Works on a JSON deep copy so that later changes don't touch the object FactoryData
            // returned.
            var resultSettings = Utility.JsonClone(FactoryData);

            SetInitializeLightingColor(resultSettings);

            var rootPath = GetHeadsetRegRootPath();
            var lightingModeObject = _storage.GetValue("LightingMode");

            // No stored mode means nothing was saved before, so the defaults with their initial
            // colors become the baseline.
            if (lightingModeObject == null)
            {
                BackupData = resultSettings;
                return;
            }

            // Makes sure the "Lighting" subkey exists before each mode reads its values from it.
            _storage.CreateSubKey("Lighting");

            // Each mode's entry is overwritten from its own key, so modes that were never saved
            // can keep their defaults.
            foreach (HeadsetLightingEnum key in Enum.GetValues(typeof(HeadsetLightingEnum)))
            {
                resultSettings.HeadsetLightingDatas[key].GetSettingsFromRegistry(_storage,
                    HeadsetLightingData.GetLightingRegistryKey(key));
            }

            // The stored value is the int written by SaveUserSettings and is unboxed back to the
            // enum.
            resultSettings.HeadsetLEDMode = (HeadsetLightingEnum)lightingModeObject;

            BackupData = resultSettings;
        }

        /// <summary>
        /// Only the current mode's data and the brightness are written, so entries for other modes
        /// stay as they were; passing false leaves the stored mode unchanged.
        /// </summary>
        public void SaveUserSettings(HeadsetLightingData headsetSettings, bool saveLightingMode)
        {
            if (saveLightingMode)
                _storage.SetValue("LightingMode", (int)headsetSettings.LEDMode);

            var lightData = headsetSettings.SetLigtingSaveData(_headsetInfoData.HeadsetType);
            _storage.CreateSubKey("Lighting");
            _storage.SetValue("Lighting",HeadsetLightingData.GetLightingRegistryKey(headsetSettings.LEDMode),lightData);
            _storage.SetValue("Lighting", "Brightness",(int)headsetSettings.LEDBrightness);
        }

        public Dictionary<KeyboardLightingConsts.KbThemes, List<string>> ThemeColorTable
        {
            get
            {
                if (_themeColorTable == null)
                {
                    var assembly = Assembly.GetExecutingAssembly();
                    // The embedded JSON is read on the first access only and then cached in
                    // _themeColorTable.
                    using (var stream = assembly.GetManifestResourceStream(staticThemesColorJSONFilePath))
                    {
                        var streamReader = new StreamReader(stream);
                        var colorThemeInJson = streamReader.ReadToEnd();
                        var jsonArray = JsonConvert.DeserializeObject<List<KbThemeDefault>>(colorThemeInJson);

                        // ToDictionary throws if two entries share a ThemesId.
                        _themeColorTable = jsonArray.ToDictionary(x => x.ThemesId, x => x.Data);
                    }
                }

                return _themeColorTable;
            }
        }
        /// <summary>
        /// Returns true when SaveData differs from BackupData. A mode change alone is enough; for
        /// the same mode, Off never differs, and any other mode compares the JSON text of that
        /// mode's data. Example: both Static with identical colors give equal strings, so the
        /// result is false.
        /// </summary>
        public bool GetCommonBtnStatus()
        {
            bool ret;

            if (BackupData.HeadsetLEDMode != SaveData.HeadsetLEDMode)
            {
                ret = true;
            }
            else
            {
                if(BackupData.HeadsetLEDMode == HeadsetLightingEnum.Off)
                {
                    return false;
                }
                var backupLightingData = JsonConvert.SerializeObject(BackupData.HeadsetLightingDatas[BackupData.HeadsetLEDMode]);
                var savedLightingData = JsonConvert.SerializeObject(SaveData.HeadsetLightingDatas[SaveData.HeadsetLEDMode]);

                ret = backupLightingData != savedLightingData;
            }

            return ret;
        }
    }
}
