using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Api;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using Xunit;

namespace IXVEVO.Tests.Games
{
    public class GameListServiceTests
    {
        // Answers only the repository calls the service makes here.
        public class FakeRepository : DispatchProxy
        {
            public List<App> Stored = new List<App>();
            public IEnumerable<App> Added;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case nameof(IGamesRepository.GetAllApps): return Stored;
                    case nameof(IGamesRepository.AddApps): Added = (IEnumerable<App>)args[0]; return Added.Count();
                    default: throw new NotSupportedException(method.Name);
                }
            }
        }

        private sealed class FakeApi : IGamesApi
        {
            public List<App> Cloud;
            public Task<GamesResponse> LookupGamesWithCloud(List<App> gameList) => Task.FromResult(new GamesResponse { GamesList = Cloud });
            public Task<List<App>> GetGeForceNowGamesWithCloud() => throw new NotSupportedException();
            public Task<List<GameData>> GetGamesMetadata(List<string> gameIds) => throw new NotSupportedException();
        }

        private static (GameListService, FakeRepository) Make(FakeApi api = null)
        {
            var repo = DispatchProxy.Create<IGamesRepository, FakeRepository>();
            return (new GameListService(repo, api ?? new FakeApi()), (FakeRepository)(object)repo);
        }

        [Fact]
        public void PopulateGamesDatabase_MergesFoundAppsWithStoredOnes()
        {
            var (service, repo) = Make();
            string launchFile = Path.GetTempFileName();
            try
            {
                repo.Stored = new List<App>
                {
                    new App { ID = "kept", FriendlyName = "Kept", AppType = "game", IsLauncherFavorite = true, LastUsedDate = 50, TotalUsageEntirely = 5, Executable = "kept.exe" },
                    new App { ID = "gone", FriendlyName = "Gone" },
                    new App { ID = "cloud", FriendlyName = "Cloud", Launcher = Platform.geforcenow },
                    new App { ID = "mine", FriendlyName = "Mine", IsUserAdded = true, LaunchString = launchFile },
                };
                var found = new List<App>
                {
                    new App { ID = "kept", FriendlyName = "Kept", LastUsedDate = 10, TotalUsageEntirely = 9 },
                    new App { ID = "nameless", FriendlyName = "" },
                };

                var result = service.PopulateGamesDatabase(new FileSystem(), found);

                // Nameless apps are dropped; nothing new was found.
                Assert.False(result.HasNewItems);
                Assert.Equal(new[] { "kept", "gone", "cloud" }, result.SyncList.Select(a => a.ID).ToArray());
                Assert.Same(result.SyncList, repo.Added);

                // Stored settings carry over, usage keeps the larger value.
                var kept = result.SyncList[0];
                Assert.Equal("game", kept.AppType);
                Assert.True(kept.IsLauncherFavorite);
                Assert.Equal("kept.exe", kept.ProcessNameToTrack);
                Assert.Equal(50, kept.LastUsedDate);
                Assert.Equal(9, kept.TotalUsageEntirely);

                // Stored apps not found are flagged, except cloud games; a user-added app whose file exists is left alone.
                Assert.True(result.SyncList[1].NotPresentOnSystem);
                Assert.False(result.SyncList[2].NotPresentOnSystem);
                Assert.Equal(new[] { "gone", "cloud" }, result.RemovedIdsList);

                found = new List<App> { new App { ID = "new", FriendlyName = "New" } };
                Assert.True(service.PopulateGamesDatabase(new FileSystem(), found).HasNewItems);
            }
            finally
            {
                File.Delete(launchFile);
            }
        }

        [Fact]
        public async Task CheckLocalAppsForGames_TakesCloudDataByID()
        {
            var api = new FakeApi
            {
                Cloud = new List<App>
                {
                    new App { ID = "a", AppType = "game", Executable = "a.exe", MetadataId = "m-a", GameData = new GameData() },
                    new App { ID = "a", AppType = "other", MetadataId = "second" },
                    new App { ID = "b", AppType = "game", Executable = " ", MetadataId = "m-b" },
                },
            };
            var (service, _) = Make(api);
            var local = new List<App>
            {
                new App { ID = "a", Executable = "old.exe" },
                new App { ID = "b", AppType = "other", Executable = "b.exe" },
                new App { ID = "c" },
            };

            var result = await service.CheckLocalAppsForGamesAsync(local);

            // The first cloud entry of an ID wins; a set type is kept; unknown apps become "other".
            Assert.Same(local, result);
            Assert.Equal(("game", "a.exe", "m-a"), (local[0].AppType, local[0].Executable, local[0].MetadataId));
            Assert.Equal(("other", "b.exe", "m-b"), (local[1].AppType, local[1].Executable, local[1].MetadataId));
            Assert.Equal(App.APPTYPE_OTHER, local[2].AppType);

            // Only apps whose cloud data still lacks a game id need metadata.
            Assert.Equal(new[] { "m-a" }, service.GetGameIdsFromGamesList(local).ToArray());
        }
    }
}
