/*
 * Each button is one bit from 0x01 to 0x100, so buttons combine by OR; left plus right gives 0x03.
 * MouseAllRelease is 0, with no bits set.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums
{
    public enum MouseDefineTable
    {
        MouseLeftButton     = 0x01,  
        MouseRightButton    = 0x02,  
        MouseMiddleButton   = 0x04,   
        MouseBackwardButton = 0x08,
        MouseForwardButton  = 0x10,
        MouseDPIUpButton    = 0x20,
        MouseDPIDownButton  = 0x40,
		MouseTileLeftButton = 0x80,
        MouseTileRightButton= 0x100,
        MouseAllRelease     = 0x00,
    }  
}
