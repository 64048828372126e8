using IXVEVO.Valvara.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Valvara.AccessoryMonitorGearSwitchModule.Models
{
    /// <summary>
    /// JsonString holds the raw pipe parameter. It is empty when the message had none.
    /// </summary>
    public class GearSwitchEventData
    {
        public GearSwitchPipeActions Actions { get; set; }
        public string JsonString { get; set; }
    }
}
