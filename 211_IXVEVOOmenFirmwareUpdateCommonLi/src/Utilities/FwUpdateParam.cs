/*
 * Bundles the inputs for one firmware update: accessory type, firmware file path, integer VID, the
 * two PIDs normalPID and upgradePID, interface string, protocol number and update type. Because it
 * is a struct, assigning it copies every field.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    public struct FwUpdateParam
    {
        public AccessoryEnums.AccessoryType type { get; set; }
        public string fwPath { get; set; }
        public int vid { get; set; }
        public int normalPID { get; set; }
        public int upgradePID { get; set; }
        public string interfaceString { get; set; }
        public int protocol { get; set; }
        public FirmwareUpdateType updateType { get; set; }
    }
}
