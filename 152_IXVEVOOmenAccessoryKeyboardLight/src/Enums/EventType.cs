/*
 * Defines the event kinds this keyboard lighting module raises.
 */
namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Enums
{
    public enum EventType
    {
        UpdateCommonButtonEnabledStatus
    }
}
