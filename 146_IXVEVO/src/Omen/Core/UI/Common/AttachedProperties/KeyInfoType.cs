/*
 * Kinds of recorded entry, numbered 0 to 3: delay, key down, key up, cursor.
 */
namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public enum KeyInfoType
    {
        DelayTime = 0,
        KeyDown,
        KeyUp,
        Cursor,
    }
}
