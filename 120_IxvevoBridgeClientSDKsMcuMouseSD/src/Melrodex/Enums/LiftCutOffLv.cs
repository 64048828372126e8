/*
 * Lift cut-off codes: off, 2 mm, 3 mm or user-defined.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex.Enums
{
    public enum LiftCutOffLv : byte
    {
        OFF = 0x00,
        MM_2 = 0x01,
        MM_3 = 0x02,
        USER_DEFINE = 0x03
    }
}
