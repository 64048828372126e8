/*
 * Sub view model for the Off lighting mode. It publishes an OffLightingData event for the model's
 * selected zone when its control becomes visible, or when a zone whose cached mode is Off is
 * selected.
 */
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Models;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Events;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.ViewModels
{
    public class OffLightingControlViewModel : BaseSubViewModel
    {
        private IAccessoryMousePadLightingControlModel _model;
        public override bool IsControlVisible
        {
            get => _isControlVisible;
            set
            {
                // Publishes only on a false-to-true change, so setting true again while already
                // visible publishes nothing.
                bool oldValue = _isControlVisible;
                SetProperty(ref _isControlVisible, value);
                if (value && !oldValue)
                {
                    PublishLightingData();
                }
            }
        }

        public override void SetSelectedZone(LedZone zone)
        {
            // Looks up the zone in the cached MainSettings, and any mode other than Off publishes
            // nothing.
            if (_model.GetCachedSettings<MainSettings>()[zone].Mode == LightingMode.Off)
            {
                PublishLightingData();
            }
        }

        public OffLightingControlViewModel(IAccessoryMousePadLightingControlModel model)
        {
            _model = model;
        }

        private void PublishLightingData()
        {
            // Uses the model's SelectedZone, not the zone passed to SetSelectedZone.
            PublishCachedLightingData(_model.SelectedZone);
        }

        public override void PublishCachedLightingData(LedZone zone)
        {
            OmenPubSubEventBase<AccessoryMousePadLightingControlEvent<OffLightingData>, OffLightingData>.Instance.Publish(new OffLightingData() { Zone = zone });
        }
    }
}
