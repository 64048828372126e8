/*
 * Kinds of setting change; Unknown at 0 is the default value.
 */
namespace IXVEVO.Omen.Core.Utilities.Enums
{
    public enum SettingChangeType
    {
        Unknown = 0,
        ValueAdded = 1,
        ValueChanged = 2,
        ValueDeleted = 3
    }
}
