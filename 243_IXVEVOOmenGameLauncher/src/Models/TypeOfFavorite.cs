/*
 * Kinds of favorite; only Normal is defined.
 */
namespace IXVEVO.Omen.GameLauncher.Models;

public enum TypeOfFavorite
{
    Normal
}
