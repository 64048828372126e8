using System;
using System.IO;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Background.Providers;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using Xunit;

namespace IXVEVO.Tests.GamesBackground
{
    // The active Valorant user (for %ApplicationUser% in config paths) is the LastKnownUser of
    // Riot's INI file; for an OMEN Games install the file sits under the install folder.
    public class ValorantUserProviderTests : IDisposable
    {
        private readonly string _install = Path.Combine(Path.GetTempPath(), "bgsys-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_install)) Directory.Delete(_install, true);
        }

        [Fact]
        public async System.Threading.Tasks.Task GetActiveUserIdAsync_ReadsLastKnownUserOrEmpty()
        {
            var ini = Path.Combine(_install, "ShooterGame", @"Saved\Config\Windows\RiotLocalMachine.ini");
            Directory.CreateDirectory(Path.GetDirectoryName(ini));
            var app = new App("v") { Launcher = Platform.OmenGames, AppInstallPath = _install };
            var provider = new ValorantApplicationUserProvider(new System.IO.Abstractions.FileSystem());

            Assert.Equal(string.Empty, await provider.GetActiveUserIdAsync(app));

            File.WriteAllText(ini, "[Other]\nLastKnownUser=wrong\n[UserInfo]\nLastKnownUser=0f2c-user\n");
            Assert.Equal("0f2c-user", await provider.GetActiveUserIdAsync(app));

            File.WriteAllText(ini, "[UserInfo]\nSomethingElse=1\n");
            Assert.Equal(string.Empty, await provider.GetActiveUserIdAsync(app));
        }
    }
}
