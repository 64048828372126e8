namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models
{
    /// <summary>
    /// Contract of the keyboard macros control model; it declares no members.
    /// </summary>
    public interface IAccessoryKeyboardMacrosControlModel
    {
    }
}
