/*
 * Marks an item as being created (0) or edited (1).
 */
namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public enum ItemStatus
    {
        Create = 0,
        Edit
    }
}
