/*
 * Two states that mark a module as activated or deactivated.
 */
namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Enums
{
    public enum ModuleStatus
    {
        Activate,
        Deactivate
    }
}
