using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Events;
using System.Windows;
using System.Linq;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    /// <summary>
    /// Base ViewModel for Omnicin Monitor Picture Mode (UI_VERSION = "v2")
    /// </summary>
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        #region Load and Save

        /// <summary>
        /// To load data from specific data source, then combine into SettingData.
        /// </summary>
        public override async Task Load()
        {
            bool? isRestoreSettings = await LoadSettingFromSource();
            // Nothing below can run without monitor settings, including the fallback conversion,
            // so loading stops here with the availability state left unchanged.
            if (App.MonitorSettings == null)
            {
                return;
            }

            // A true result means settings were restored from backup: notify the user, then write
            // the restored values back without awaiting so the backup matches what is now shown.
            if (isRestoreSettings==true)
            {
                this.ShowToastNotificationFromApacAsync();
                //refresh user setting to backup
                _ = this.SaveToSourceAsync(SettingStateEnum.StateA);
            }else if (isRestoreSettings == false)
            {
                Monitor.VisualSettings.DataAvailabilityState = DataAvailabilityStateEnum.LoadSuccess;
            }
            else
            {
                // A null result means the cloud source failed; the picture mode is rebuilt from
                // the monitor's current values so the view still has data.
                SettingData.Value = AccessoryMonitorDataConversionHelper.ConvertMonitorToPictureMode(App.MonitorSettings);
                Monitor.VisualSettings.DataAvailabilityState = DataAvailabilityStateEnum.CloudSettingsFailed;
            }

            // SettingData.Value is assumed non-null here in every branch; on the restore and
            // success paths it is whatever the source load set.
            App.Log.Info($"{GetType()} Load successfully, Data: {SettingData.Value.PictureMode}.");
        }

        /// <summary>
        /// To save specific data into specific data source.
        /// </summary>
        public override async Task Save()
        {
            await this.SaveToSourceAsync(SettingStateEnum.StateA);
            App.Log.Info($"{this.GetType()} Save Successfully!");
        }

        /// <summary>
        /// To save specific data into specific data source.
        /// </summary>
        public override async Task Save(MustConfigMonitorModeDataInfo monitorModeData, SettingStateEnum settingState)
        {
            // A null at any level is logged and ignored rather than thrown.
            if (monitorModeData == null ||
                monitorModeData.PictureInfo == null ||
                monitorModeData.PictureInfo.Settings == null)
            {
                App.Log.Debug($"{this.GetType()} Save Fail, monitorModeData null!");
                return;
            }

            // The incoming settings replace the current ones before saving, so the caller's
            // settings state decides where they are written.
            this.SettingData.Value = monitorModeData.PictureInfo.Settings;

            await this.SaveToSourceAsync(settingState);
            App.Log.Debug($"{this.GetType()} Save Successfully!");
        }

        #endregion Load and Save

        #region ArriveDimming Methods

        /// <summary>
        /// save setting A&amp;B and update setting to UI&amp;monitor
        /// </summary>
        public override Task HandleModeSync(MonitorSettingActionMessage monitorSyncAction, string triggerSource)
        {
            //ignore
            return Task.CompletedTask;
        }

        #endregion ArriveDimming Methods
    }
}
