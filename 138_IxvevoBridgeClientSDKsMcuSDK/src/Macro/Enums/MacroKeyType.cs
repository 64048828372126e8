/*
 * Byte codes for keys a macro can use: None is 0xFF, the P keys start at 1, and the mouse buttons
 * start at 0x81.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums
{
    public enum MacroKeyType : byte
    {
        None = 0xFF,
        P1 = 1,
        P2,
        P3,
        P4,
        P5,
        /// <summary>
        /// Jumps to 7, so no name has the value 6; Fn_P5 ends at 11.
        /// </summary>
        Fn_P1 = 7,
        Fn_P2,
        Fn_P3,
        Fn_P4,
        Fn_P5,

        MLeft = 0x81,
        MRight,
        MWheel,
        MS1,
        MS2,
        MDPI,
        /// <summary>
        /// Skips 0x87 to 0x8D, and MWheelDown follows as 0x8F.
        /// </summary>
        MWheelUP = 0x8E,
        MWheelDown
    }
}
