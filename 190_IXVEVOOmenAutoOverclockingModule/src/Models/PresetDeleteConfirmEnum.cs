/*
 * The two answers to a preset delete confirmation.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public enum PresetDeleteConfirmEnum
    {
        Delete,
        Cancel
    }
}
