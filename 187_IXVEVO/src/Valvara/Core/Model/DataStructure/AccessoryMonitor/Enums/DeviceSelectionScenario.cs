/*
 * Names six scenarios numbered 0 to 5; the lettered ones take 3, 4 and 5.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum DeviceSelectionScenario
    {
        AllToSingle,
        SingleToAll,
        SingleToSingle,
        ScenarioA = 3,
        ScenarioB = 4,
        ScenarioC = 5,
    }
}
