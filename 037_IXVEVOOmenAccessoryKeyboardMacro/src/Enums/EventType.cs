/*
 * Lists the event kinds for the macro module; only one is defined.
 */
namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Enums
{
    public enum EventType
    {
        UpdateCommonButtonEnabledStatus,
    }
}
