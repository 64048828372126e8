/*
 * Contract for the module's sub view models: visibility, zone selection, refreshing settings and
 * preview, comparisons with cached and factory settings, publishing lighting data, and user
 * settings setup.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.ViewModels
{
    public interface IBaseSubViewModel
    {
        bool IsControlVisible { get; set; }
        void SetSelectedZone(LedZone zone);
        void UpdateSettingsAndPreview();
        bool CompareAppliedAndCachedSettings();
        bool CompareAppliedAndFactorySettings();
        void PublishCachedLightingData(LedZone zone);
        void PublishAppliedLightingData(LedZone zone);
        void InitUserSettings(bool loadFromRegistry);
    }
}
