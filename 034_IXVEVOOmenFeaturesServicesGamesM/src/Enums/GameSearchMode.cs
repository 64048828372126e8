/*
 * Two search modes; Local has value zero, so it is the default.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Enums
{
    public enum GameSearchMode
    {
        Local,
        Cloud
    }
}
