/*
 * Lets callers open or close the game-details pop-up through two delegates that the pop-up's host
 * assigns. Each call runs its delegate on a thread-pool thread and awaits it, and completes doing
 * nothing if the delegate is unset.
 */
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    public class GameDetailsPopUpService : IGameDetailsPopUpService
    {
        public Action<MyGame> OpenPopUpAction { get; set; }

        public Action ClosePopUpAction { get; set; }

        public async Task OpenPopUpAsync(MyGame myGame)
        {
            var popUpTask = Task.Run(() => OpenPopUpAction?.Invoke(myGame));
            await popUpTask;
        }

        public async Task ClosePopUpAsync()
        {
            var popUpTask = Task.Run(() => ClosePopUpAction?.Invoke());
            await popUpTask;
        }
    }
}
