/*
 * Handles the shared button command for the picture view model. The command argument's text is
 * parsed into a button action. For a reset, it restores the device settings to their defaults,
 * refreshes the settings view and reports an analytics event, with the loading state shown during
 * the reset.
 */
using System;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        protected async System.Threading.Tasks.Task CommonButtonClick(object obj)
        {
            this.LogInfo($"[PICTURE] CommonButtonClick: {obj.ToString()}", nameof(CommonButtonClick));
            // Enum.Parse is case-sensitive here and throws if the text names no CommonButtonAction
            // member.
            var action = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());
            var parameter = string.Empty;

            switch (action)
            {
                case CommonButtonAction.ResetToDefault:

                    var osdOpen = this._model.NeedCheckOSDStatus;

                    // When the model requires an OSD check and the OSD is open, the reset is
                    // abandoned and no analytics event is sent.
                    if (osdOpen && CheckIsOSDOpen())
                    {
                        return;
                    }

                    LoadingStyleChange(true);

                    if (!_model.SupportDataByEachMode)
                    {
                        await _model.ResetDeviceToDefault(HPEnhanceLevel.LOW);
                        // Without per-mode data, the applied selection itself becomes the default
                        // selection.
                        _appliedData = _defaultData;
                    }
                    else
                    {
                        // With per-mode data, only the current mode's entry is replaced, using a
                        // clone so later edits leave the defaults untouched.
                        _appliedSettingsData[_appliedData] = _defaultSettingsData[_appliedData].Clone();
                        await _model.ResetDeviceToDefault(_appliedSettingsData, _appliedData, HPEnhanceLevel.LOW);
                    }

                    RefreshSetting(_appliedData, HPEnhanceLevel.LOW, _appliedSettingsData);

                    parameter = GaConstants.ActionResetToDefaultClicked;
                    LoadingStyleChange(false);
                    break;
            }

            // The parameter holds the reset constant only after a completed reset.
            SendCustomGAEvent(parameter);
        }
    }
}
