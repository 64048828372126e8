/*
 * A link described by a settable type string and a URL string.
 */
namespace IXVEVO.Omen.GamesCommonLib.GameList.Interfaces
{
    public interface IGameLink
    {
        string Type { get; set; }

        string Url { get; set; }
    }
}
