/*
 * Serializable value type grouping a display product kind, a serial number and a JSON text field.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public struct GearSwitchData_Simple
    {
        public DisplayProductEnum DisplayProduct { get; set; }
        public string SerialNumber { get; set; }
        public string JsonInformation { get; set; }
    }
}
