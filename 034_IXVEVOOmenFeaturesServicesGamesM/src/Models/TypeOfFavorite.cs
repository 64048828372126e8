/*
 * Two favorite kinds; Normal is value zero and therefore the default.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public enum TypeOfFavorite
    {
        Normal, // aka uncategorized
        None,
    }
}
