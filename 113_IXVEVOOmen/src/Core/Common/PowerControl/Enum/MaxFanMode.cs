/*
 * Max fan switch; Off is 0, so a default value means off.
 */
namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    public enum MaxFanMode
    {
        Off,
        On
    }
}
