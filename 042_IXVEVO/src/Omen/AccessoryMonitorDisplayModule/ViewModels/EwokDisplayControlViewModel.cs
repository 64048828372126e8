/*
 * Handles a crosshair style click by copying that button's checked state into the applied style
 * table. It then updates the preview, the saved profile and the model, in that order.
 */
using System;
using System.Linq;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public class EwokDisplayControlViewModel : JawaDisplayControlViewModel
    {
        #region Protected Methods


        protected override async void StyleButtonClick(string obj)
        {
            // Enum.Parse is case-sensitive here and throws if obj is not a CrosshairStyle name.
            var enumValue = (CrosshairStyle)Enum.Parse(typeof(CrosshairStyle), obj.ToString());
            // First throws when no button carries obj as its MenuData.
            _appliedDataInfo.CrosshairStyleTable[enumValue] = CrosshairStyleButtonCollection.Where(i => i.MenuData == obj).First().MenuChecked;

            MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairStyle(enumValue, _appliedDataInfo.CrosshairStyleTable[enumValue]);

            SaveDataToProfile(true, false);

            // Sends the whole style table to the model, not only the changed entry.
            await
                _model.SetCrosshairStyle(
                    _appliedDataInfo.CrosshairStyleTable);
        }

        #endregion
    }
}
