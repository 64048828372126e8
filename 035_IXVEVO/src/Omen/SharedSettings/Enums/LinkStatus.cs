/*
 * Lists the link states, including separate error states for linking, unlinking and refreshing.
 */
namespace IXVEVO.Omen.SharedSettings.Enums
{
    public enum LinkStatus
    {
        Unlinked,
        Unlink,
        UnlinkError,
        Updating,
        LinkRefreshing,
        LinkError,
        LinkRefreshError,
        Linked
    }
}
