/*
 * Contracts for single-color keyboard lighting. One contract keeps two copies of the settings,
 * applied and cached, and compares, applies, discards or resets them for a lighting mode. It also
 * loads and saves the main, static, animation and backup-template settings in the registry. The
 * other contract sends lighting, brightness and off commands to the device and registers report
 * callbacks. Device calls are asynchronous and report success as a bool.
 */
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard
{
    public interface ISingleColorStorageModel
    {
        SingleColorSettingData AppliedSettings { get; set; }
        SingleColorSettingData CachedSettings { get; set; }

        void ApplyChanges(LightingMode mode);
        bool CompareAppliedAndCachedSettings(LightingMode mode);
        bool CompareCachedAndFactorySettings(LightingMode mode);
        void DiscardChanges(LightingMode mode);
        MainSettings RegLoadMainSettings();
        SingleColorStaticSettings RegLoadStaticSettings();
        SingleColorAnimationSettings RegLoadAnimationSettings();
        CommonStaticTemplate RegLoadBackupStaticTemplate();
        void RegSaveMainSettings(MainSettings settings);
        void RegSaveStaticSettings(SingleColorStaticSettings settings);
        void RegSaveAnimationSettings(SingleColorAnimationSettings settings);
        void RegSaveBackupStaticTemplate(CommonStaticTemplate template);
        void ResetToDefault(LightingMode mode);
        /// <summary>
        /// anotherSettings is typed as object, so the compiler does not check that it matches the
        /// settings type for mode.
        /// </summary>
        void SetAppliedAndCachedSettingsTo(LightingMode mode, object anotherSettings);
    }

    public interface IDeviceLightingHelper
    {
        System.Threading.Tasks.Task<KeyboardLanguage> GetKeyboardLanguage();

        /// <summary>
        /// A callback registered here is removed with UnregisterReportCallback, using the same
        /// report type and delegate.
        /// </summary>
        bool RegisterReportCallback(ReportType reportType, ReceiveMsg callback);

        Task<bool> SetAnimationLighting(SingleColorAnimationSettings settings);

        Task<bool> SetAllKeyboardBrightnessLevel(LEDBrightnessLevel level);

        Task<bool> SetAllKeyboardBrightnessLevelUnidentified(LEDBrightnessLevelUnidentified level);

        Task<bool> SetOffLighting();

        Task<bool> SetStaticLighting(SingleColorStaticSettings settings);

        /// <summary>
        /// Storing to flash is a separate call from the Set methods, which return before any such
        /// store is made.
        /// </summary>
        Task<bool> StoreLightingEffectDataToFlash();

        void UnregisterReportCallback(ReportType reportType, ReceiveMsg callback);
    }
}
