/*
 * Responds to a device status change by switching the picture controls on or off. On disconnect it
 * closes any open child window and clears its reference and category. On connect, for an
 * Omen-class model, it reloads the current picture mode and mode data from the monitor service.
 * Any other model disables the view, shows a not-supported message and falls back to Custom.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        /// <summary>
        /// Being async void, the caller does not wait for the awaited service calls.
        /// </summary>
        private async void OnDeviceStatusChanged(DeviceChangeEventObject obj)
        {
            DeviceStatus ds = obj.DevStatus;
            Client.Monitor.ModelDetails modelDetails = obj.ModelDetails;

            // mute buttons and close current window on device disconnect
            Enable = ds == DeviceStatus.Connected;
            if (!Enable)
            {
                // The window reference and its category are cleared together, so neither points at
                // a closed window.
                if (CurWindowCategory != WindowCategory.None && CurWindow != null)
                {
                    CurWindow.UserClose(false);
                    CurWindow = null;
                    CurWindowCategory = WindowCategory.None;
                }

                return;
            }
            // Null model details leave Enable true and load no picture data.
            if(modelDetails != null)
            {
                if (modelDetails.Classification == Client.Monitor.ModelDetails.ClassType.Omen)
                {
                    PictureModes currPictureMode = await _monitorService.GetCurPictureModeAsync();
                    dynamic pictureModes = _monitorService.GetPictureModes();
                    Dictionary<PictureModes, PictureDataInfo> pictureDatasByType = await _monitorService.GetPictureDatasByType();
                    HandlePictureModeChanged(currPictureMode, pictureModes, pictureDatasByType);
                }
                else
                {
                    // This overrides the Enable value just set from the connected status.
                    Enable = false;
                    NotSupportMessage = "Not support Non-Omen models";
                    CurPictureMode = PictureModes.Custom;
                }
            }
        }
    }
}
