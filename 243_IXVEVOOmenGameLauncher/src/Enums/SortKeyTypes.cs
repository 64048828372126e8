/*
 * Chooses how SetSelectedSortKey picks a key: Default resolves it from settings, MyGamesWidget
 * keeps the given key.
 */
namespace IXVEVO.Omen.GameLauncher.Enums;

public enum SortKeyTypes
{
    Default,
    MyGamesWidget
}
