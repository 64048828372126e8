/*
 * This is the payload published for each incoming pipe message: the action code and its raw JSON
 * parameter, which is an empty string when none was sent.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public class GearSwitchEventData
    {
        public GearSwitchPipeActions Actions { get; set; }
        public string JsonString { get; set; }
    }
}
