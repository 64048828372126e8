/*
 * Sort orders for game and profile lists, and the profile modes.
 */
namespace IXVEVO.Omen.Features.Services.Profiles.Module.Utilities
{
    public enum GameSortOrder { AtoZ, LAST_PLAYED }

    public enum ProfileMode { AUTO, MANUAL }

    public enum SortOrder { ALPHA, CREATED }
}
