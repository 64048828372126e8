/*
 * Builds the performance and fan settings objects for the notebook (plain and V1), desktop and
 * desktop custom-fan variants, and publishes each one through FanControlEvents. Each build mixes
 * values from a profile storage with live values from PerformanceControlHelper, and fills in
 * defaults for missing keys. The storage and the named-pipe client are static, so every instance
 * shares them. The storage is only created by the first constructor call, so that call must happen
 * before any method that touches storage. Commands go over the pipe to another process as numbered
 * PerformanceControlMsg messages.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace IXVEVO.Omen.PerformanceControlModule.Models
{
    public class FanControlModel : IFanControlModel
    {
        /// <summary>
        /// Last result of ApplySettings; each Apply method overwrites its own field and nothing
        /// else reads these fields.
        /// </summary>
        private PerformanceControlSettings _currentSettings;

        private PerformanceControlSettingsV1 _currentSettingsV1;

        private PerformanceControlSettingsDT _currentSettingsDT;

        private PerformanceControlSettingsDTcustomFan _currentSettingsDTcustomFan;

        /// <summary>
        /// The pipe name is "PerformanceControlFg" plus the current process's session id, so each
        /// Windows session uses its own pipe; the client is shared by all instances.
        /// </summary>
        private static PipeClientV2 _pipeClient = new PipeClientV2(string.Concat("PerformanceControlFg", Process.GetCurrentProcess().SessionId.ToString()), null, false);

        /// <summary>
        /// Stays null until the first constructor runs; direct GetValue/SetValue calls before then
        /// throw NullReferenceException, while SaveSettings uses ?. and does nothing.
        /// </summary>
        private static IStorage storage = null;

        private OmenHsaClient _valvaraHsaClient;

        /// <summary>
        /// Filled on the first successful GetSwFanControlTable call and reused afterwards.
        /// </summary>
        private SwFanControlTable _swFanControlTable;
        private const int PipeRetryCount = 3;

        /// <summary>
        /// Falls back to 0 when no platform settings are loaded; RestoreStorageSettingsV1 subtracts
        /// this value when computing the default TPP offset.
        /// </summary>
        public int TppMinValue
        {
            get
            {
                if (PerformanceControlHelper.PlatformSettings != null) 
                {
                    return PerformanceControlHelper.PlatformSettings.TppMinValue;
                }
                return 0;
            }
        }

        public int TppMaxValue
        {
            get
            {
                if (PerformanceControlHelper.PlatformSettings != null)
                {
                    return PerformanceControlHelper.PlatformSettings.TppMaxValue;
                }
                return 0;
            }
        }

        public bool AlwaysSupportPerformanceMode
        {
            get
            {
                return PerformanceControlHelper.PlatformSettings != null && PerformanceControlHelper.PlatformSettings.AlwaysSupportPerformanceMode;
            }
        }

        /// <summary>
        /// Stored as an int under "Mode", the key RestoreStorageSettingsDT reads back; the notebook
        /// restore methods take the mode from the helper instead.
        /// </summary>
        public void SaveFanMode(PerformanceMode mode)
        {
            storage.SetValue("Mode", (int)mode);
        }

        public void SaveMaxFan(MaxFanMode mode)
        {
            storage.SetValue("MaxFan", (int)mode);
        }

        /// <summary>
        /// Rebuilds the settings from storage and helper state, then publishes the new object to
        /// subscribers.
        /// </summary>
        public void ApplySettings()
        {
            _currentSettings = RestoreStorageSettings();
            FanControlEvents<PerformanceControlSettings>.Instance.Publish(_currentSettings);
        }

        public void ApplySettingsV1()
        {
            _currentSettingsV1 = RestoreStorageSettingsV1();
            FanControlEvents<PerformanceControlSettingsV1>.Instance.Publish(_currentSettingsV1);
        }

        public void ApplySettingsDT()
        {
            _currentSettingsDT = RestoreStorageSettingsDT();
            // An Extreme mode that is supported but not unlocked is published as Default; only the
            // published object changes, and the stored "Mode" value stays Extreme.
            if (PowerControlHelper.IsExtremeModeSupport && _currentSettingsDT.Mode == PerformanceMode.Extreme 
                && !PowerControlHelper.IsExtremeModeUnlock)
            {
                _currentSettingsDT.Mode = PerformanceMode.Default;
            }
            FanControlEvents<PerformanceControlSettingsDT>.Instance.Publish(_currentSettingsDT);
        }

        /// <summary>
        /// With syncVM false the field is refreshed without publishing; the helper's out flag is
        /// discarded and the method always returns true.
        /// </summary>
        public bool ApplySettingsDTcustomFan(bool syncVM = true)
        {
            _currentSettingsDTcustomFan = PerformanceControlHelper.RestoreStorageSettingsDTcustomFan(storage, out bool _);
            if (syncVM)
            {
                FanControlEvents<PerformanceControlSettingsDTcustomFan>.Instance.Publish(_currentSettingsDTcustomFan);
            }

            return true;
        }

        public void SaveSettings(string key, object value)
        {
            storage?.SetValue(key, value);
        }

        public bool GetNumOfFan()
        {
            return _valvaraHsaClient.GetNumOfFan();
        }

        public PerformanceControlSettings RestoreStorageSettings()
        {
            PerformanceControlSettings settings = new PerformanceControlSettings();

            // The stored value must be a boxed int or null; any other type makes the cast throw.
            int? maxFan = (int?)storage.GetValue("MaxFan");

            settings.Mode = PerformanceControlHelper.GetPowerModeNB();

            // On first run Off is written back, so later reads find a value;
            // RestoreStorageSettingsV1 applies the same default but does not write it.
            if (!maxFan.HasValue)
            {
                settings.MaxFan = MaxFanMode.Off;
                storage.SetValue("MaxFan", (int)settings.MaxFan);
            }
            else
            {
                settings.MaxFan = (MaxFanMode)maxFan.Value;
            }

            settings.ThermalMode = PerformanceControlHelper.GetThermalControl();

            return settings;
        }

        public PerformanceControlSettingsV1 RestoreStorageSettingsV1()
        {
            PerformanceControlSettingsV1 settings = new PerformanceControlSettingsV1();

            settings.Mode = PerformanceControlHelper.GetPowerModeNB();

            object maxFan = storage.GetValue("MaxFan");
            if (maxFan != null)
                settings.MaxFan = (MaxFanMode)maxFan;
            else
                settings.MaxFan = MaxFanMode.Off;

            settings.ThermalControl = PerformanceControlHelper.GetThermalControl();
            settings.FanSpeed = PerformanceControlHelper.GetFanSpeed();
            if (PowerControlHelper.IsSwFanControlSupport)
            {
                settings.CustomFanCurve = PerformanceControlHelper.GetCustomFanCurve();
            }

            // A stored value wins and may be anything Convert.ToBoolean accepts; otherwise the
            // platform default applies only when TPP is supported, and without TPP support the
            // property keeps its initial value.
            object bTppMode = storage.GetValue("PerformanceModeTppMode");
            if (bTppMode != null)
            {
                settings.PerformanceModeTppMode = Convert.ToBoolean(bTppMode);
            }
            else if (PerformanceControlHelper.IsTppSupport)
            {
                settings.PerformanceModeTppMode = PerformanceControlHelper.PlatformSettings.TppDefualtMode;
            }

            object oTppOffset = storage.GetValue("PerformanceModeTppOffset");
            if (oTppOffset != null)
            {
                settings.PerformanceModeTppOffset = (int)oTppOffset;
            }
            else if (PerformanceControlHelper.IsTppSupport)
            {
                // The offset is measured from the TPP minimum: with DefaultConcurrentTdp 45 and
                // TppMinValue 35 the default offset is 10, and with no platform settings the
                // minimum counts as 0.
                settings.PerformanceModeTppOffset = PerformanceControlHelper.DefaultConcurrentTdp - TppMinValue;
            }

            object oMinBatteryValue = storage.GetValue("PerformanceModeMinimumBatteryValue");
            if (oMinBatteryValue != null)
            {
                settings.PerformanceModeMinimumBatteryValue = (int)oMinBatteryValue;
            }
            else
            {
                // 10 is used when nothing is stored and is not written back.
                settings.PerformanceModeMinimumBatteryValue = 10;
            }

            // Each of the following values is read only when the platform reports support for it;
            // unsupported ones keep their initial values.
            if (PerformanceControlHelper.IsPowerLimit1Support)
            {
                settings.PowerLimit1 = PerformanceControlHelper.GetUnleashedModePowerLimit1(false);
            }
            if (PerformanceControlHelper.IsPowerLimit2Support)
            {
                settings.PowerLimit2 = PerformanceControlHelper.GetUnleashedModePowerLimit2(false);
            }
            if (PerformanceControlHelper.IsPowerLimit4Support)
            {
                settings.PowerLimit4 = PerformanceControlHelper.GetUnleashedModePowerLimit4(false);
            }
            if (PerformanceControlHelper.IsIccMaxSupport)
            {
                settings.IccMax = PerformanceControlHelper.GetUnleashedModeIccMax(false);
            }
            if (PerformanceControlHelper.IsLoadLineSupport)
            {
                settings.LoadLine = PerformanceControlHelper.GetUnleashedModeLoadLine(false);
            }
            if (PerformanceControlHelper.IsSurfaceTempSupport)
            {
                settings.SurfaceTemp = PerformanceControlHelper.GetUnleashedModeSurfaceTemp(false);
            }
            if (PerformanceControlHelper.IsCtgpModeSupport)
            {
                settings.CtgpMode = PerformanceControlHelper.GetUnleashedModeCtgpMode(false);
            }
            if (PerformanceControlHelper.IsUnleashedModeSupport)
            {
                settings.DontShowUnleashedModeDisclaimerAgain = PerformanceControlHelper.GetUnleashedModeDontShowDisclaimerAgain(false);
            }
            if (PerformanceControlHelper.IsCleanCreekSupport)
            {
                settings.IsAutoCleanCreekDisabled = PerformanceControlHelper.GetAutoCleanCreekDisabled(false);
            }

            return settings;
        }

        /// <summary>
        /// Reads Mode and FanMode straight from storage, with Default and Normal as fallbacks that
        /// are not persisted.
        /// </summary>
        public PerformanceControlSettingsDT RestoreStorageSettingsDT()
        {
            PerformanceControlSettingsDT settings = new PerformanceControlSettingsDT();

            object oMode = storage.GetValue("Mode");
            if (oMode != null)
                settings.Mode = (PerformanceMode)oMode;
            else
                settings.Mode = PerformanceMode.Default;

            object oFanMode = storage.GetValue("FanMode");
            if (oFanMode != null)
                settings.FanMode = (FanMode)oFanMode;
            else
                settings.FanMode = FanMode.Normal;

            return settings;
        }

        public FanControlModel()
        {
            // Each instance gets its own HSA client, while the storage below is created once,
            // under the profile name "PerformanceControl".
            _valvaraHsaClient = new OmenHsaClient();

            if (storage == null)
            {
                storage = Features.Services.Profiles.Common.ProfileService.ProfileFactory.CreateProfileStorage("PerformanceControl", null);
            }
            // The export runs only when a platform settings type is known, the global export flag
            // is set and the raw JSON is non-empty. It encodes the JSON as UTF-16, passes it
            // through EncryptUtility.Encrypt and overwrites a fixed file in a folder under local
            // application data.
            if (PerformanceControlHelper.GetPlatformSettingsType() != PlatformSettingsType.None 
                && PerformanceControlGlobalSettings.ExportJsonForTuningTool 
                && !string.IsNullOrEmpty(PerformanceControlHelper.PlatformSettings.RawJson))
            {
                string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOMEN");
                // CreateDirectory does nothing if the folder already exists, so repeated
                // construction is harmless.
                Directory.CreateDirectory(folderPath);
                string filePath = Path.Combine(folderPath, "PowerControlConfigOutput.json");
                byte[] encodedBytes = EncryptUtility.Encrypt(Encoding.Unicode.GetBytes(PerformanceControlHelper.PlatformSettings.RawJson));
                File.WriteAllBytes(filePath, encodedBytes);
            }
        }

        public async Task<bool> SendPipeMessage(PerseusRevMsg message)
        {
            // 3000 is passed to SendMsgAsync as the second argument, and its bool result is
            // returned unchanged.
            return await ((PipeClient)_pipeClient).SendMsgAsync(message, 3000);
        }

        public SwFanControlTable GetSwFanControlTable()
        {
            if (_swFanControlTable == null)
            {
                // Blocks the caller until the helper finishes; the work runs on the thread pool
                // and ConfigureAwait(false) avoids resuming on the caller's context. A null result
                // is not cached, so the next call fetches again.
                _swFanControlTable = Task.Run(async () =>
                {
                    return await PerformanceControlHelper.GetSwFanControlTable().ConfigureAwait(false);
                }).Result;
            }
            return _swFanControlTable;
        }

        /// <summary>
        /// Being async void, this returns to the caller before the pipe send finishes, and the send
        /// result is discarded; the same holds for the other Send methods below.
        /// </summary>
        public async void SendReloadSettings(bool showProfileTooltip, bool resetPL1)
        {
            if (showProfileTooltip)
            {
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
            // Extra data is attached only when resetPL1 is true; otherwise Data is null and the
            // message carries only the command number.
            var cmdAdditionalData = resetPL1 ? JsonConvert.SerializeObject(new PerformanceControlReloadSettings(isDTBiosControlOverriddenBySw: false, resetPL1: true)) : null;
            await SendPipeMessage(new PerseusRevMsg
            {
                SendParameter = new PerformanceControlMsg
                {
                    Command = 8,
                    Data = cmdAdditionalData
                }
            });
        }

        public async void SendManualCleanCreek()
        {
            await SendPipeMessage(new PerseusRevMsg
            {
                SendParameter = new PerformanceControlMsg
                {
                    Command = 12,
                }
            });
        }

        public async void DTBiosControlOverriddenBySw()
        {
            // Uses the same command number as SendReloadSettings but sets the override flag
            // instead of the PL1 reset.
            var cmdAdditionalData = JsonConvert.SerializeObject(new PerformanceControlReloadSettings(isDTBiosControlOverriddenBySw: true, resetPL1: false));
            await SendPipeMessage(new PerseusRevMsg
            {
                SendParameter = new PerformanceControlMsg
                {
                    Command = 8,
                    Data = cmdAdditionalData
                }
            });
        }

        public async void SendHotkey()
        {
            await SendPipeMessage(new PerseusRevMsg
            {
                SendParameter = new PerformanceControlMsg
                {
                    Command = 13,
                }
            });
        }

        /// <summary>
        /// Passes straight through to the HSA client, as DtGetTemperature and GetNumOfFan do.
        /// </summary>
        public Task<List<int>> DtGetFanLevel()
        {
            return _valvaraHsaClient.DtGetFanLevel();
        }

        public int DtGetTemperature()
        {
            return _valvaraHsaClient.DtGetTemperature();
        }
    }

    /// <summary>
    /// Fixed string labels for actions, check states and fan names, kept as constants so every
    /// caller uses the same spelling.
    /// </summary>
    public class GAConstants
    {
        public const string EnableMode = "enableMode";

        public const string SetThermalControl = "setThermalControl";

        public const string SetThermalControlMode = "setThermalControlMode";

        public const string SetFanSpeed = "setFanSpeed";

        public const string ResetDefault = "resetDefault";

        public const string DynamicFanCurve = "dynamicFanCurve";

        public const string SetDynamicFanSpeed = "setDynamicFanSpeed";

        public const string Check = "check";

        public const string Uncheck = "uncheck";

        public const string None = "NA";

        public const string checkDynamicFanCurve = "checkDynamicFanCurve";

        public const string uncheckDynamicFanCurve = "uncheckDynamicFanCurve";

        public const string CPU_Fan = "CPU_Fan";

        public const string GPU_Fan = "GPU_Fan";

        public const string Pump_Fan = "Pump_Fan";

        public const string ChassisIntakeFan = "ChassisIntakeFan";

        public const string ChassisExhaustFan = "ChassisExhaustFan";

        public const string ChassisLightingBoardFan = "ChassisLightingBoardFan";

        public const string ResetToDefault = "resetToDefault";
    }
}
