/*
 * Enumerations for the remap code; MacroActionType tags each parsed MacroAction step, and
 * MacroItemType.NONE (-1) is the TYPE of a newly created MacroItem.
 */
namespace IXVEVO.Omen.KeyboardRemapUtility
{
    public enum MacroActionType
    {
        Delay,
        KeyUP,
        KeyDown
    }

    public enum KBRemapActionState
    {
        DATA_CHANGE = 0,
        START_REMAP = 1,
        STOP_REMAP = 2,
        PROFILE_CHANGE = 3
    }

    public enum MacroItemType
    {
        NONE = -1,
        SINGLE_KEY_REMAP = 0,
        SHORTCUT = 1,
        KEY_COMBINATION = 2,
        MEDIA = 3,
        VALVARA_FUNCTION = 99,
    }
}
