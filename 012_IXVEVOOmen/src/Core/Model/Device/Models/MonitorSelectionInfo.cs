/*
 * A value type that picks a monitor by product and index, with a flag to apply the setting to all.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public struct MonitorSelectionInfo
    {
        public DisplayProductEnum Product { get; set; }
        public int Index { get; set; }
        public bool ApplyToAll { get; set; }
    }
}
