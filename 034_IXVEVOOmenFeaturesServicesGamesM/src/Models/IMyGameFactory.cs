/*
 * Creates MyGame instances; MyGameFactory supplies every constructor dependency.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public interface IMyGameFactory
    {
        MyGame CreateMyGame();
    }
}
