/*
 * Base for the lighting sub view models: a bindable visibility flag plus virtual hooks for zone
 * selection, previews, settings comparison, publishing and loading settings, each a no-op here so
 * subclasses override only what they use.
 */
using Prism.Mvvm;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.ViewModels
{
    public class BaseSubViewModel : BindableBase, IBaseSubViewModel
    {
        protected bool _isControlVisible = false;
        public virtual bool IsControlVisible
        {
            get  => _isControlVisible;
            set => SetProperty(ref _isControlVisible, value);
        }

        public virtual void SetSelectedZone(LedZone zone)
        {
        }

        public virtual void UpdateSettingsAndPreview()
        {
        }

        /// <summary>
        /// Both comparisons report a match unless a subclass overrides them.
        /// </summary>
        public virtual bool CompareAppliedAndCachedSettings() => true;
        public virtual bool CompareAppliedAndFactorySettings() => true;

        public virtual void PublishCachedLightingData(LedZone zone)
        {
        }

        public virtual void PublishAppliedLightingData(LedZone zone)
        {
        }
        public virtual void InitUserSettings(bool loadFromRegistry)
        {
        }
    }
}
