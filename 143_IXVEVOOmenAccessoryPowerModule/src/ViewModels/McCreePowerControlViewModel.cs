/*
 * McCree mouse variant that swaps in a McCree-specific auto-report helper listening for the McCree
 * wireless and battery report types. On each wireless report it refreshes the full device status
 * instead of reading the report's content.
 */
using IXVEVO.Omen.AccessoryPowerModule.Models;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Consts = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using McuSDK2Common = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using McuSDK2Helper = IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using System;
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.AccessoryPowerModule.ViewModels
{
    public class McCreePowerControlViewModel : BaseMainViewModel
    {
        public string WirelessLostConnectionText => Resources.Accessory_MouseDongoLostConnection;
        public override AccessoryEnums.AccessoryType AccessoryType => AccessoryEnums.AccessoryType.Mouse_McCree;

        /// <summary>
        /// No interval argument is passed here. The helper is built on first read and stored in the
        /// same _infoHelper field the base uses.
        /// </summary>
        protected override AccessoryAutoReportHelper InfoHelper => _infoHelper ??
            (_infoHelper = new McuSDK2Helper.McCreeAutoReportHelper(AccessoryType,
                new System.Collections.Generic.Dictionary<McuSDK2Common.ReportType, Consts.ReceiveMsg>()
                {
                    { McuSDK2Common.ReportType.McCreeWirelessInfo, WirelessStatusChange },
                    { McuSDK2Common.ReportType.McCreeBatteryInfo, BatteryStatusChange }
                }));

        public McCreePowerControlViewModel()
        {
        }

        protected override void WirelessStatusChange(object sender, object msg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                // Wait blocks the dispatched action until the refresh finishes, so the warning,
                // connection type and battery below all read the refreshed helper state.
                InfoHelper.UpdateDeviceStatus().Wait();
                WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
                this.UpdateConnectionType(InfoHelper.WirelessStatus);
                this.UpdateBatteryControl(InfoHelper.BatteryInfo);
            }));
        }
    }
}
