/*
 * Sorts broadcast video hardware into RTX2, RTX3 or RTX4, with Other first, so the default value 0
 * is Other.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum OmenBroadcastVideoType
    {
        Other,
        RTX2,
        RTX3,
        RTX4
    }
}
