/*
 * Applies the GameQuick enhance level on navigation or device change, then reads back the
 * resulting picture mode. HPEnhanceLevelValueChanged sets the level on _model, looks up that
 * level's picture data, stores its current mode in _appliedData, lets overrides update the UI and
 * raises the monitor mode change.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Newtonsoft.Json;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Threading.Tasks;


namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        /// <summary>
        /// The base version does nothing; exist reports whether a menu entry matches the mode.
        /// </summary>
        protected virtual async Task UserDefinedModeUIUpdate(PictureModes mode, bool exist)
        {
            await Task.CompletedTask;
        }

        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            await HPEnhanceLevelValueChanged(HPEnhanceLevel.GameQuick);
        }

        protected async override void DeviceChanged(DeviceChangeEventObject obj)
        {
            base.DeviceChanged(obj);
            await HPEnhanceLevelValueChanged(HPEnhanceLevel.GameQuick);
        }

        protected async Task HPEnhanceLevelValueChanged(HPEnhanceLevel value)
        {
            // The level is set on the thread pool, and GetPictureModes runs only after it
            // finishes.
            await Task.Run(async () =>
            {
                await _model.SetHPEnhanceLevel(value);
            });

            // If the level has no entry, nothing is stored, updated or raised.
            if ((await _accessoryMonitorBusiness.GetPictureModes(_model)).TryGetValue(value, out PictureDataInfo delta))
            {
                _appliedData = delta.CurrentMode;
                if (!delta.CurrentMode.Equals(PictureModes.Off))
                {
                    // Matching is by string form of MenuData and the mode.
                    bool isExit = delta.Menus.Exists((Predicate<IMenuItem>)(i => i.MenuData.ToString() == _appliedData.ToString()));
                    await UserDefinedModeUIUpdate(delta.CurrentMode, isExit);
                }

                // Raised even for Off, unlike the UI update.
                _accessoryMonitorBusiness.TriggerMonitorModeChanged(value, delta.CurrentMode);
            }
        }
    }
}
