/*
 * Handles a crosshair style button toggle by storing that button's checked state in the applied
 * data, updating the preview, saving the profile and sending the style table to the model.
 */
namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using System;
    using System.Linq;

    using Prism.Events;
    using Prism.Ioc;
    using Prism.Regions;

    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        private async void crosshairStyle_CheckChanged(string obj)
        {
            // While the OSD check reports open, settings are re-applied from the stored data and
            // nothing changes.
            if (CheckIsOSDOpen(null, OSDOpenWarningType.SNormal))
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }

            // Enum.Parse throws unless obj names a CrosshairStyle, and First() throws if no
            // button's MenuData matches.
            CrosshairStyle crosshairStyle = (CrosshairStyle)Enum.Parse(typeof(CrosshairStyle), obj.ToString());
            _appliedDataInfo.CrosshairStyleTable[crosshairStyle] = CrosshairStyleButtonCollection.Where((IMenuItem i) => i.MenuData == obj).First().MenuChecked;

            MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairStyle(crosshairStyle, _appliedDataInfo.CrosshairStyleTable[crosshairStyle]);

            SaveDataToProfile(true, false);
            // The whole table is sent, not only the toggled style.
            await _model.SetCrosshairStyle(_appliedDataInfo.CrosshairStyleTable);
        }
    }
}
