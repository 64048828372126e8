/*
 * Carries one pipe message: an action telling the receiver how to parse the JSON payload that
 * comes with it.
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
