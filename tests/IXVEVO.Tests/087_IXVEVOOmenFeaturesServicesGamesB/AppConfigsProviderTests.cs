using System;
using System.IO;
using System.Reflection;
using System.Threading;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Features.Services.Games.Background;
using IXVEVO.Omen.Features.Services.Games.Background.Providers;
using IXVEVO.Omen.Features.Services.Games.Background.Providers.Collections;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using Xunit;

namespace IXVEVO.Tests.GamesBackground
{
    // Finding and reading a game's config files from the path templates of its metadata: the
    // first template that resolves to exactly one non-blank file wins, otherwise one error per
    // template explains why.
    [Collection("CurrentDirectory")]
    public class AppConfigsProviderTests : IDisposable
    {
        // The provider drops the leading separator of an absolute path, so the game folder is
        // given relative to the current folder.
        private readonly string _game = "bgsys-" + Guid.NewGuid().ToString("N");

        public class Failing : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                throw new InvalidOperationException("no platform");
        }

        public AppConfigsProviderTests()
        {
            Directory.CreateDirectory(Path.Combine(_game, "cfgA"));
            Directory.CreateDirectory(Path.Combine(_game, "cfgB"));
            File.WriteAllText(Path.Combine(_game, "cfgA", "settings.ini"), "fps=144");
            File.WriteAllText(Path.Combine(_game, "cfgA", "blank.ini"), "  \r\n");
            File.WriteAllText(Path.Combine(_game, "cfgB", "x.ini"), "a");
            File.WriteAllText(Path.Combine(_game, "cfgB", "y.ini"), "b");
        }

        public void Dispose() => Directory.Delete(_game, true);

        private static string T(params string[] parts) =>
            string.Join(Path.DirectorySeparatorChar.ToString(), parts);

        [Fact]
        public async System.Threading.Tasks.Task GetAppConfigsAsync_ResolvesTemplatesInOrder()
        {
            var app = new App("1")
            {
                AppInstallPath = _game,
                GameData = new GameData
                {
                    AppConfigFileInfos = new[]
                    {
                        new AppConfigFileInfo(new[]
                        {
                            T("%ApplicationInstallPath%", "missing", "*.ini"),
                            T("%ApplicationInstallPath%", "cfgB", "*.ini"),
                            T("%ApplicationInstallPath%", "cfgA", "blank.ini"),
                        }),
                        new AppConfigFileInfo(new[]
                        {
                            T("%ApplicationInstallPath%", "cfgB", "*.ini"),
                            // Failed platform lookups leave %PlatformUser% empty instead of aborting.
                            T("%ApplicationInstallPath%", "c*A%PlatformUser%", "settings.ini"),
                        }),
                    },
                },
            };
            var provider = new AppConfigsProvider(new System.IO.Abstractions.FileSystem(),
                DispatchProxy.Create<IGameIndexerCollection, Failing>(),
                DispatchProxy.Create<IPlatformUserProviderCollection, Failing>());

            var results = await provider.GetAppConfigsAsync(app, CancellationToken.None);

            Assert.Equal(2, results.Count);
            Assert.Null(results[0].Success);
            Assert.Equal(
                new[] { AppConfigFileError.NoFilesMatchPathTemplate, AppConfigFileError.MultipleFilesMatchPathTemplate, AppConfigFileError.FileEmpty },
                new[] { results[0].Errors[0].Error, results[0].Errors[1].Error, results[0].Errors[2].Error });
            Assert.Equal(2, results[0].Errors[1].MatchedPaths.Count);

            Assert.Equal("fps=144", results[1].Success.Contents);
            Assert.Equal(Path.Combine(_game, "cfgA", "settings.ini"), results[1].Success.MatchedPath);

            // No config file info at all gives no results.
            Assert.Empty(await provider.GetAppConfigsAsync(new App("2"), CancellationToken.None));
        }
    }
}
