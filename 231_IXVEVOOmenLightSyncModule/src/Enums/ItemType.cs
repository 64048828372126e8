/*
 * Names item kinds; Dummy has value 0, so it is the enum's default.
 */
namespace IXVEVO.Omen.LightSyncModule.Enums
{
    public enum ItemType
    {
        Dummy,
        AddDevice,
        Laptop,
        Headset,
        Keyboard,
        Mouse,
        MousePad,
        Monitor
    }
}
