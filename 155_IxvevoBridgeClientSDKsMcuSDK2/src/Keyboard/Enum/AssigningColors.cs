/*
 * Byte code that chooses all keys (0) or only the selected keys (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum AssigningColors : byte
    {
        ASSIGNING_COLORS_ALL_KEY = 0,
        ASSIGNING_COLORS_SELECTED_KEY = 1
    }
}
