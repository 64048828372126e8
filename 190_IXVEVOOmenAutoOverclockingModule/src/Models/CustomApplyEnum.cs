/*
 * A two-state flag telling whether custom settings are applied or not.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public enum CustomApplyEnum
    {
        CustomNotApply,
        CustomApplied
    }
}
