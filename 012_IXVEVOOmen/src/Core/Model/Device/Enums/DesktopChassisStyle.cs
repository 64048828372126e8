/*
 * Desktop chassis finishes, numbered from zero in declaration order, so reordering members changes
 * their values.
 */
namespace IXVEVO.Omen.Core.Model.Device.Enums
{
    /// <summary>
    /// Chassis style enum
    /// </summary>
    public enum DesktopChassisStyle
    {
        Black_Base,
        Black_Metal,
        Black_Glass,
        White_Base,
        White_Metal,
        White_Glass,
        Grey
        ,
    }
}
