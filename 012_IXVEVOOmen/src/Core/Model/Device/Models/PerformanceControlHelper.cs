using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Properties;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.GraphicsSwitcher.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// A platform the performance page knows by its system ID.
    /// </summary>
    public class SupportPlatform
    {
        public string SSID { get; set; }
        public bool AlwaysSupport { get; set; }
    }

    /// <summary>
    /// What the performance control of this machine supports, and the user's saved performance
    /// settings (profile storage "PerformanceControl", keys named after the settings' properties).
    /// Platform limits come from <see cref="PowerContext.Settings"/>, device answers from OmenHsaClient.
    /// </summary>
    public static class PerformanceControlHelper
    {
        private const string StorageName = "PerformanceControl";
        private static readonly OmenHsaClient _hsaClient = new OmenHsaClient();
        private static ThermalPolicyVersion? _policy;
        private static IStorage _storage;
        private static int? _loadLine;

        public static PlatformSettings PlatformSettings => PowerContext.Settings;

        /// <summary>
        /// Readings shared by the software fan controls of this process.
        /// </summary>
        public static PowerContext PowerContext { get; } = new PowerContext();

        public static decimal PL4DefaultValue
        {
            get => PowerControlHelper.PL4DefaultValue;
            set => PowerControlHelper.PL4DefaultValue = value;
        }

        public static List<FanType> FanTypeList => PowerControlHelper.FanTypeList;

        /// <summary>
        /// Name of the performance page this machine shows.
        /// </summary>
        public static string PerformanceControlTargetView
        {
            get
            {
                switch (GetPlatformSettingsType())
                {
                    case PlatformSettingsType.Desktop:
                        return IsLightingBoardSupport || FanTypeList.Count > 0 ? "PerformanceControlDesktopCustomFanCurveNew" : "PerformanceControlDesktop";
                    case PlatformSettingsType.NotebookV1:
                        return PowerControlHelper.IsSwFanControlSupport ? "PerformanceControlV2CustomFanCurve" : "PerformanceControlV2";
                    default:
                        return "PerformanceControl";
                }
            }
        }

        private static ThermalPolicyVersion Policy => (_policy ??= _hsaClient.GetThermalPolicyVersion());

        private static IStorage Storage => _storage ??= ProfileFactory.CreateProfileStorage(StorageName);

        private static PlatformSettings Settings => PlatformSettings ?? new PlatformSettings();

        public static bool IsSupported => GetPlatformSettingsType() != PlatformSettingsType.None;

        public static bool IsIntelPlatform => PowerControlHelper.IsIntelPlatform;

        public static bool IsBiosPerformanceControlSupport => PowerControlHelper.IsBiosPerformanceModeSupport;

        public static bool IsBiosCoolModeSupported => !DeviceModel.IsDesktop && Policy == ThermalPolicyVersion.V0;

        public static bool IsPavilionGaming => DeviceModel.IsPavilionGaming;

        public static bool IsMaxFanSupported => !DeviceModel.IsDesktop && !DeviceModel.IsPavilionGaming;

        public static bool IsHotkeySupport => IsBiosPerformanceControlSupport;

        public static bool IsUnleashedModeSupport => !DeviceModel.IsDesktop && Policy == ThermalPolicyVersion.V1_5;

        public static bool IsPowerLimit1Support => IsUnleashedModeSupport && Settings.UnleashedModeMaxPL1 > 0;

        public static bool IsPowerLimit2Support => IsUnleashedModeSupport && Settings.UnleashedModeMaxPL2 > 0;

        public static bool IsPowerLimit4Support => IsUnleashedModeSupport && Settings.UnleashedModeMaxPL4 > 0;

        public static bool IsIccMaxSupport => IsUnleashedModeSupport && IsIntelPlatform && Settings.UnleashedModeMaxIccMax > 0;

        public static bool IsLoadLineSupport => IsUnleashedModeSupport && IsIntelPlatform;

        public static bool IsSurfaceTempSupport => IsUnleashedModeSupport && Settings.UnleashedModeMaxSurfaceTemp > 0;

        public static bool IsCtgpModeSupport => IsUnleashedModeSupport && Settings.UnleashedModeDefaultCtgp.HasValue;

        public static bool IsTppSupport => !DeviceModel.IsDesktop && Settings.TppMaxValue > Settings.TppMinValue;

        /// <summary>
        /// With dynamic boost on in performance mode the TPP slider sets the dynamic boost.
        /// </summary>
        public static bool ChangeTppToDynamicBoost => IsTppSupport && PowerControlHelper.IsEnableTgpPpab;

        public static int DefaultConcurrentTdp => Settings.PL1DefaultValue;

        public static int DefaultLoadLine => 0;

        public static int LoadLineSupportLevels => 4;

        /// <summary>
        /// Clean creek per fan: [0] CPU fan, [1] GPU fan.
        /// </summary>
        public static List<bool> CleanCreekCapabilities => new List<bool>
        {
            Settings.CleanCreekDuration > 0 && FanTypeList.Contains(FanType.Cpu),
            Settings.CleanCreekDuration > 0 && FanTypeList.Contains(FanType.Gpu),
        };

        public static bool IsCleanCreekSupport => !DeviceModel.IsDesktop && CleanCreekCapabilities.Any(x => x);

        public static bool IsDTBiosControl => DeviceModel.IsDesktop && FanTypeList.Count == 0;

        public static bool IsLightingBoardSupport => DeviceModel.IsDesktop && Settings.LightingBoardPid != 0;

        public static bool IsPchSensorSupport => Settings.PchOverheatThreshold > 0;

        public static bool IsVrSensorSupport => Settings.VrOverheatThreshold > 0;

        public static bool IsTwoBytePL4Support => Settings.PL4_Threshold > byte.MaxValue;

        public static bool IsBiosDefinedOcSupport => _hsaClient.GetIsSupportOcControl() == SupportOcControlResult.CONNECTED;

        public static bool IsSystemSupportedPBO => !IsIntelPlatform && PowerControlHelper.IsAmdOcSupport;

        public static bool IsAutoDrrSupport => GraphicsSwitcherHelper.SupportedModes != GraphicsSwitcherHelper.SupportMode_None;

        public static bool IsGraphicsSwitcherDiscreteMode => _hsaClient.GetGraphicsMode() == GraphicsSwitcherMode.Discrete;

        public static bool IsPowerAwareSupported =>
            Task.Run(() => _hsaClient.GetSmartAdapterStatusAsync()).GetAwaiter().GetResult() != SmartAdapterStatus.NoSupport;

        /// <summary>
        /// Known platforms and whether they always offer performance mode. Unknown systems use the
        /// platform settings.
        /// </summary>
        public static List<SupportPlatform> SupportPlatforms => new List<SupportPlatform>
        {
            new SupportPlatform { SSID = DeviceModel.ThisSystemID, AlwaysSupport = Settings.AlwaysSupportPerformanceMode },
        };

        public static List<PerformanceModeOnUI> SupportModeList
        {
            get
            {
                var list = new List<PerformanceModeOnUI>();
                if (!DeviceModel.IsDesktop)
                {
                    list.Add(PerformanceModeOnUI.Eco);
                }
                list.Add(IsPavilionGaming ? PerformanceModeOnUI.Quiet : PerformanceModeOnUI.Balance);
                list.Add(PerformanceModeOnUI.Performance);
                if (IsUnleashedModeSupport)
                {
                    list.Add(PerformanceModeOnUI.UltraPerformance);
                }
                return list;
            }
        }

        public static Dictionary<PerformanceModeOnUI, string> SupportModeDescriptions => new Dictionary<PerformanceModeOnUI, string>
        {
            { PerformanceModeOnUI.Eco, "Lower power, longer battery life" },
            { PerformanceModeOnUI.ECO, "Lower power, longer battery life" },
            { PerformanceModeOnUI.Quiet, "Lower fan noise" },
            { PerformanceModeOnUI.Cool, "Lower surface temperature" },
            { PerformanceModeOnUI.Default, "Balance of performance and fan noise" },
            { PerformanceModeOnUI.Balance, "Balance of performance and fan noise" },
            { PerformanceModeOnUI.Balanced, "Balance of performance and fan noise" },
            { PerformanceModeOnUI.Performance, "Higher power and fan speed" },
            { PerformanceModeOnUI.ExtremePerformance, "Highest power and fan speed" },
            { PerformanceModeOnUI.UltraPerformance, "Highest power with user-set limits" },
        };

        public static string GetModeName(PerformanceModeOnUI mode)
        {
            switch (mode)
            {
                case PerformanceModeOnUI.Eco:
                case PerformanceModeOnUI.ECO:
                    return Resources.Text_ECO;
                case PerformanceModeOnUI.Quiet:
                    return Resources.Text_Quiet;
                case PerformanceModeOnUI.Cool:
                    return Resources.Text_Cool;
                case PerformanceModeOnUI.Performance:
                    return Resources.Text_Performance;
                case PerformanceModeOnUI.ExtremePerformance:
                case PerformanceModeOnUI.UltraPerformance:
                    return Resources.Text_Extreme;
                case PerformanceModeOnUI.Default:
                    return Resources.Text_DefaultMode;
                default:
                    return Resources.Text_Balanced;
            }
        }

        public static PlatformSettingsType GetPlatformSettingsType()
        {
            if (DeviceModel.IsDesktop)
            {
                return PlatformSettingsType.Desktop;
            }
            switch (Policy)
            {
                case ThermalPolicyVersion.V0:
                    return PlatformSettingsType.NotebookV0;
                case ThermalPolicyVersion.V1:
                case ThermalPolicyVersion.V1_5:
                    return PlatformSettingsType.NotebookV1;
                default:
                    return PlatformSettingsType.None;
            }
        }

        public static string GetPlatformSku() => PowerControlHelper.Sku;

        /// <summary>
        /// The mode a button shows becomes the mode sent to the BIOS: Cool is Quiet on Pavilion Gaming
        /// and Performance is Default where the BIOS offers no performance mode.
        /// </summary>
        public static PerformanceMode GetInnerPerformanceMode(this PerformanceMode mode)
        {
            if (mode == PerformanceMode.Cool && IsPavilionGaming)
            {
                return PerformanceMode.Quiet;
            }
            if (mode == PerformanceMode.Performance && !IsSupported)
            {
                return PerformanceMode.Default;
            }
            return mode;
        }

        /// <summary>
        /// Index into the per-mode IR sensor thresholds.
        /// </summary>
        public static int GetIrSensorIndex(PerformanceMode mode)
        {
            switch (mode)
            {
                case PerformanceMode.Eco:
                    return 0;
                case PerformanceMode.Quiet:
                case PerformanceMode.Cool:
                    return 1;
                case PerformanceMode.Performance:
                case PerformanceMode.Extreme:
                case PerformanceMode.Unleashed:
                    return 7;
                default:
                    return 2;
            }
        }

        public static ReferenceTemp GetDefaultReferenceTempDT(FanType type)
        {
            switch (type)
            {
                case FanType.Cpu:
                    return ReferenceTemp.CPU;
                case FanType.Gpu:
                    return ReferenceTemp.GPU;
                default:
                    return ReferenceTemp.Ambient;
            }
        }

        public static void LoadDefaultDTBalancedTable(DtCustomFanCurve curve) => PowerControlHelper.LoadDefaultDTBalancedTable(curve);

        public static void LoadDefaultDTPerformanceTable(DtCustomFanCurve curve) => PowerControlHelper.LoadDefaultDTPerformanceTable(curve);

        public static Task<SwFanControlTable> GetSwFanControlTable() => _hsaClient.GetSwFanControlTable();

        /// <summary>
        /// Sets both fans to the percentage; performance mode keeps the table's performance minimum.
        /// </summary>
        public static async Task SetSwFanControlLevel(int fanSpeed, PerformanceMode mode)
        {
            int level = fanSpeed;
            var table = await GetSwFanControlTable().ConfigureAwait(false);
            if (table != null)
            {
                level = Math.Max(level, mode == PerformanceMode.Performance ? table.MinRpmPerformanceMode : table.MinRpm);
            }
            await _hsaClient.SetSwFanControlLevel(level, level).ConfigureAwait(false);
        }

        public static async Task<bool> IsLowWattageAdapter(int delay = 0)
        {
            if (delay > 0)
            {
                await Task.Delay(delay).ConfigureAwait(false);
            }
            var status = await _hsaClient.GetSmartAdapterStatusAsync().ConfigureAwait(false);
            return status == SmartAdapterStatus.BelowRequirement;
        }

        public static bool CheckXtuVersion() => IsIntelPlatform && OmenHsaClient.IntelSDKInitFailReason == OverClockingSDKFailReason.SUCCESS;

        public static int GetLoadLine() => _loadLine ?? DefaultLoadLine;

        public static void SetLoadLine(int value) => _loadLine = value;

        public static PerformanceMode GetPowerModeNB() => (PerformanceMode)ReadInt("Mode", (int)PerformanceMode.Default);

        public static ThermalControl GetThermalControl() => (ThermalControl)ReadInt("ThermalControl", (int)ThermalControl.Auto);

        public static int GetFanSpeed() => ReadInt("FanSpeed", 50);

        /// <summary>
        /// Desktop custom-fan settings from the given "PerformanceControl" storage: the thermal
        /// control mode and the fan list (JSON under "FanList"). isNewSettings is true when the
        /// storage holds no fan list yet, so the defaults (Auto, no fans) are returned.
        /// </summary>
        public static PerformanceControlSettingsDTcustomFan RestoreStorageSettingsDTcustomFan(IStorage storage, out bool isNewSettings)
        {
            var settings = new PerformanceControlSettingsDTcustomFan();
            var thermalControl = storage?.GetValue("ThermalControl");
            settings.ThermalControl = thermalControl != null ? (ThermalControl)Convert.ToInt32(thermalControl) : ThermalControl.Auto;
            isNewSettings = true;
            if (storage?.GetValue("FanList") is string json && !string.IsNullOrEmpty(json))
            {
                settings.FanList = JsonConvert.DeserializeObject<System.Collections.ObjectModel.ObservableCollection<FanSettingsDT>>(json) ?? settings.FanList;
                isNewSettings = false;
            }
            // Settings stored as a per-fan list are the V4 form; the lighting board fans are kept under their own name.
            settings.HasMigratedToV4 = !isNewSettings;
            if (storage?.GetValue("LightingBoardFanList") is string lightingJson && !string.IsNullOrEmpty(lightingJson))
            {
                settings.LightingBoardFanList = JsonConvert.DeserializeObject<System.Collections.ObjectModel.ObservableCollection<FanSettingsDT>>(lightingJson);
            }
            return settings;
        }

        public static CustomFanCurve GetCustomFanCurve()
        {
            if (Storage.GetValue("CustomFanCurve") is string json && !string.IsNullOrEmpty(json))
            {
                return JsonConvert.DeserializeObject<CustomFanCurve>(json);
            }
            return GetDefaultCustomFanCurve();
        }

        public static CustomFanCurve GetDefaultCustomFanCurve() => new CustomFanCurve
        {
            IsEanble = false,
            CustomTable = Settings.SwFanControlCustomFanCurve ?? Settings.SwFanControlCustomDefault,
        };

        public static int GetUnleashedModePowerLimit1(bool isDefault) => isDefault ? Settings.UnleashedModeDefaultPL1 : ReadInt("PowerLimit1", Settings.UnleashedModeDefaultPL1);

        public static int GetUnleashedModePowerLimit2(bool isDefault) => isDefault ? Settings.UnleashedModeDefaultPL2 : ReadInt("PowerLimit2", Settings.UnleashedModeDefaultPL2);

        public static int GetUnleashedModePowerLimit4(bool isDefault) => isDefault ? Settings.UnleashedModeDefaultPL4 : ReadInt("PowerLimit4", Settings.UnleashedModeDefaultPL4);

        public static int GetUnleashedModeIccMax(bool isDefault) => isDefault ? Settings.UnleashedModeDefaultIccMax : ReadInt("IccMax", Settings.UnleashedModeDefaultIccMax);

        public static int GetUnleashedModeSurfaceTemp(bool isDefault) => isDefault ? Settings.UnleashedModeDefaultSurfaceTemp : ReadInt("SurfaceTemp", Settings.UnleashedModeDefaultSurfaceTemp);

        public static int? GetUnleashedModeLoadLine(bool isDefault) => isDefault ? DefaultLoadLine : ReadInt("LoadLine", DefaultLoadLine);

        public static bool GetUnleashedModeCtgpMode(bool isDefault) => isDefault ? Settings.UnleashedModeDefaultCtgp ?? false : ReadBool("CtgpMode", Settings.UnleashedModeDefaultCtgp ?? false);

        public static bool GetUnleashedModeDontShowDisclaimerAgain(bool isDefault) => !isDefault && ReadBool("DontShowUnleashedModeDisclaimerAgain", false);

        public static bool GetAutoCleanCreekDisabled(bool isDefault) => !isDefault && ReadBool("IsAutoCleanCreekDisabled", false);

        /// <summary>
        /// Hands the mode to the background's performance control (PerformanceControlFg&lt;session&gt;),
        /// which saves and applies it as it does the overlay widget's; false when the mode is not
        /// supported or the background did not take the message.
        /// </summary>
        public static bool ModeUpdateToPerfControlBG(PerformanceMode mode)
        {
            return IsModeSupported(mode) && new PipeClientV2(CommonStr.PerformanceControlFgStr + Process.GetCurrentProcess().SessionId).SendMsg(new PerseusRevMsg
            {
                SendParameter = new PerformanceControlMsg { Command = (int)PerformanceControlCmd.SetModeFromOverlay, Data = mode }
            });
        }

        /// <summary>
        /// Saves the mode the background applies; false when it is not supported or could not be saved.
        /// </summary>
        public static bool SaveMode(PerformanceMode mode)
        {
            return IsModeSupported(mode) && Storage.SetValue("Mode", (int)GetInnerPerformanceMode(mode));
        }

        private static bool IsModeSupported(PerformanceMode mode) =>
            SupportModeList.Any(x => GetInnerPerformanceMode(ToPerformanceMode(x)) == GetInnerPerformanceMode(mode));

        public static int GetCurrentPerformanceModeForAI() => (int)GetPowerModeNB();

        /// <summary>
        /// One bit per supported mode, at the mode's number.
        /// </summary>
        public static int GetSupportedPerformanceModeForAI() =>
            SupportModeList.Aggregate(0, (bits, x) => bits | (1 << (int)GetInnerPerformanceMode(ToPerformanceMode(x))));

        private static PerformanceMode ToPerformanceMode(PerformanceModeOnUI mode)
        {
            switch (mode)
            {
                case PerformanceModeOnUI.Eco:
                case PerformanceModeOnUI.ECO:
                    return PerformanceMode.Eco;
                case PerformanceModeOnUI.Quiet:
                    return PerformanceMode.Quiet;
                case PerformanceModeOnUI.Cool:
                    return PerformanceMode.Cool;
                case PerformanceModeOnUI.Performance:
                    return PerformanceMode.Performance;
                case PerformanceModeOnUI.ExtremePerformance:
                    return PerformanceMode.Extreme;
                case PerformanceModeOnUI.UltraPerformance:
                    return PerformanceMode.Unleashed;
                default:
                    return PerformanceMode.Default;
            }
        }

        private static int ReadInt(string key, int defaultValue)
        {
            object value = Storage.GetValue(key);
            return value == null ? defaultValue : Convert.ToInt32(value);
        }

        private static bool ReadBool(string key, bool defaultValue)
        {
            object value = Storage.GetValue(key);
            return value == null ? defaultValue : Convert.ToBoolean(value);
        }
    }
}
