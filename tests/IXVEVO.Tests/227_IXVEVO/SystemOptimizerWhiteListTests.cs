using System.Collections.Generic;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.SystemOptimizer;
using Xunit;

namespace IXVEVO.Tests.SystemOptimizer
{
    public class SystemOptimizerWhiteListTests
    {
        [Fact]
        public void KeepsEachGameProcessOnceAndSkipsBlacklistedLaunchers()
        {
            var apps = new List<App>
            {
                new App { GameProcessName = "Game.EXE", ProcessNameToTrack = "Game.exe,Launcher.EXE,EpicGamesLauncher.exe" },
                new App { ProcessNameToTrack = "launcher.exe" },
            };

            Assert.Equal(new[] { "game.exe", "game", "launcher" }, Utility.GetWhiteList(apps));
            Assert.Empty(Utility.GetWhiteList(null));
        }
    }
}
