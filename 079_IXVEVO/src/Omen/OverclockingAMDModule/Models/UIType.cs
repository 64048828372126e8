/*
 * Slider kinds: None (0), CPU (1) and Voltage (2).
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum UIType
    {
        None,
        CPU,
        Voltage
    }
}
