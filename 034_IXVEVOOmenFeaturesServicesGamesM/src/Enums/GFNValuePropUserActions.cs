/*
 * The member names are lowercase, so ToString yields firstlaunch, onplay or recall.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Enums
{
    public enum GFNValuePropUserActions
    {
        firstlaunch,
        onplay,
        recall
    }
}
