/*
 * Three interfaces; Null and DP are aliases of None and DisplayPort.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum DisplayOutputInterface
    {
        None,
        HDMI,
        DisplayPort,
        Null = None,
        DP = DisplayPort
    }
}
