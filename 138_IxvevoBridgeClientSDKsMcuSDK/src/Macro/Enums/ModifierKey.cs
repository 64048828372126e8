/*
 * Int-backed modifier codes, each in its own hex digit as powers of 16 rather than powers of 2, so
 * combining LeftCtrl with RightAlt gives 0x1000001.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Enums
{
    /// <summary>
    /// 用于macro 的特殊鍵, 每一個都有左右按鍵區分
    /// </summary>
    public enum ModifierKey
    {
        None        = 0x00,
        LeftCtrl    = 0x01,
        LeftShit    = 0x10,
        LeftAlt     = 0x100,
        LeftWin     = 0x1000,

        RightCtrl   = 0x10000,
        RightShit   = 0x100000,
        RightAlt    = 0x1000000,
        RightWin    = 0x10000000,
    };
}
