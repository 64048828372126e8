/*
 * Mouse button values, each a separate bit, so a state with Left and Right held is 0x03.
 * MouseAllRelease (0) means no bit is set.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AccessoryMouseDefineTable
    {
        MouseLeftButton = 0x01,
        MouseRightButton = 0x02,
        MouseMiddleButton = 0x04,
        MouseM1Button = 0x08,
        MouseM2Button = 0x010,
        MouseDPIUpButton = 0x020,
        MouseDPIDownButton = 0x040,
        MouseTileLeftButton = 0x080,
        MouseTileRightButton = 0x0100,
        MouseAllRelease = 0x00,
    }
}
