using IXVEVO.Omen.Features.Services.Games.Module.Models;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    /// <summary>
    /// The actions let view code open or close the popup without holding the service itself.
    /// </summary>
    public interface IGameDetailsPopUpService
    {
        Task OpenPopUpAsync(MyGame myGame);

        Task ClosePopUpAsync();

        /// <summary>
        /// Action to open the popup, assigned to the public method OpenPopUpAsync()
        /// </summary>
        Action<MyGame> OpenPopUpAction { get; set; }

        /// <summary>
        /// Action to close the popup, assigned to the public method ClosePopUpAsync()
        /// </summary>
        Action ClosePopUpAction { get; set; }
    }
}
