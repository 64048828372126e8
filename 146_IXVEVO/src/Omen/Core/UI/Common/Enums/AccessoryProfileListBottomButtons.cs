/*
 * Bottom buttons of the profile list. Add (0) is the only member.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AccessoryProfileListBottomButtons
    {
        Add = 0,
    }
}
