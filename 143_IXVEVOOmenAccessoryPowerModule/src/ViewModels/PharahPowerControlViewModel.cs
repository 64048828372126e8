/*
 * Headset variant that always shows a wireless connection and narrows device-change handling to
 * particular audio interface notifications.
 */
using System;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Domain = IXVEVO.Omen.Core.Model.Device.Models.DeviceModel;
using IXVEVO.Omen.Core.UI.Common.Properties;
using McuSDK2Common = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.AccessoryPowerModule.Models;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.AccessoryPowerModule.Enums;
using DEV_BROADCAST_DEVICEINTERFACE = IXVEVO.Omen.Core.Common.MessageHook.Struct.DEV_BROADCAST_DEVICEINTERFACE;

namespace IXVEVO.Omen.AccessoryPowerModule.ViewModels
{
    public class PharahPowerControlViewModel : BaseMainViewModel
    {
        public string WirelessLostConnectionText => Resources.Accessory_HeadsetDongleLostConnection;
        public override AccessoryEnums.AccessoryType AccessoryType => AccessoryEnums.AccessoryType.Headset_Pharah;

        public PharahPowerControlViewModel()
        {
        }

        protected override void DeviceChangeEventHandler(Core.Common.DeviceChangeEventObject obj)
        {
            int result = string.Compare("03F0", obj.Vid, StringComparison.OrdinalIgnoreCase);
            // The vendor and PID checks are the same as in the base, which repeats them when this
            // method delegates.
            if (result == 0 && Domain.PidTable.ContainsKey(obj.Pid) && Domain.PidTable[obj.Pid] == AccessoryType)
            {
                // The payload is read as a DEV_BROADCAST_DEVICEINTERFACE. Its class GUID is turned
                // into a string and compared case-insensitively with the given value.
                if (((DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object).dbcc_classguid.ToString().Equals("6994AD04-93EF-11D0-A3CC-00A0C9223196", StringComparison.CurrentCultureIgnoreCase))
                {
                    var devInfo = (DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object;
                    // Only names containing "MicIn00Wave" or "HeadSetIn00Wave" reach the base
                    // refresh. Every other matching interface is ignored.
                    if (devInfo.dbcc_name.Contains("MicIn00Wave") || devInfo.dbcc_name.Contains("HeadSetIn00Wave"))
                        base.DeviceChangeEventHandler(obj);
                }
            }
        }

        public override void UpdateConnectionType(WirelessInfo wirelessInfo)
        {
            // The report is ignored, including null, so this variant never shows a wired
            // connection.
            BatteryVM.CurrentConnectionType = ConnectionType.Wireless;
        }
    }
}
