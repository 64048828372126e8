/*
 * Values are not in distance order: MM_1 is 4, after USER_DEFINE at 3, and Lv4 aliases MM_1.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    public enum LiftCutOffLv : byte
    {
        OFF = 0,
        MM_2 = 1,
        MM_3 = 2,
        USER_DEFINE = 3,
        MM_1 = 4,
        Lv0 = OFF,
        Lv1 = MM_2,
        Lv2 = MM_3,
        Lv4 = MM_1,
    }
}
