/*
 * Sets up the Off-mode settings panel: it loads the keyboard outline and the Off buttons. Apply
 * stays visible while the chosen mode differs from the default mode in storage. SendSetColorCMD
 * turns lighting off through SetFnF4Status(false) unless Windows Lighting control is enabled or
 * the item is a Light Studio one.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.FourZoneModule.Models;
using System;

namespace IXVEVO.Omen.FourZoneModule.ViewModels
{
    public class FourZoneOffControlViewModel : FourZoneBaseControlViewModel
    {
        public FourZoneOffControlViewModel(IFourZoneModel fourZoneModel) : base(fourZoneModel, FourZoneConsts.FourZoneModeSetting.Off)
        {
            KeyboardBlankImage = _fourZoneModel.GetKeyboardBlankImage();
            CommonButtonCollection = _fourZoneModel.GetOffModeButtonCollection();
            SetZoneButtonGroupCollection();
            // Apply starts visible; later mode and saved-setting events recompute it.
            DisplayCommonButton(FourZoneConsts.CommonButtons.Apply, true);

            FourZoneEvents<FourZoneConsts.FourZoneModeSetting>.Instance.Subscribe(ModeChange);
            FourZoneEvents<ColorPickerClickObject>.Instance.Subscribe(ColorPickerColorButtonClick);
        }

        private void SetZoneButtonGroupCollection()
        {
            ZoneButtonGroupCollection = _fourZoneModel.GetZoneButtonGroupCollection(FourZoneConsts.FourZoneModeSetting.Off);
        }

        protected override void ModeChange(FourZoneConsts.FourZoneModeSetting obj)
        {
            base.ModeChange(obj);
            if (_fourZoneModel.CurrentFourZoneModeSetting == FourZoneConsts.FourZoneModeSetting.Off)
            {
                // Example: a stored default of Static with obj Off gives true, so Apply stays
                // visible; a stored default of Off hides it.
                var flag = obj != (FourZoneConsts.FourZoneModeSetting)FourZoneHelper.ReadDefaultModeFromStorage();
                DisplayCommonButton(FourZoneConsts.CommonButtons.Apply, flag);
            }
        }

        public override void SendSetColorCMD()
        {
            // Windows Lighting control takes precedence, so nothing is sent.
            if (WindowsLightingHelper.IsWindowsLightingControlEnabled)
            {
                return;
            }
            if (!LightStudioHelper.IsLightStudioItem)
            {
                _fourZoneModel.SetFnF4Status(false);
            }
        }

        protected override void RefreshLastSetting(FourZoneDefaultData obj)
        {
            // The Apply state is set before the base refresh runs.
            var flag = obj.Mode != (int)FourZoneHelper.ReadDefaultModeFromStorage();
            DisplayCommonButton(FourZoneConsts.CommonButtons.Apply, flag);
            base.RefreshLastSetting(obj);
        }
    }
}
