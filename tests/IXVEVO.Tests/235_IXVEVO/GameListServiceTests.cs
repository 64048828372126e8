using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using IXVEVO.Omen.GamesCommonLib.Api;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.Repository;
using Xunit;

namespace IXVEVO.Tests.GamesCommonLib
{
    public class GameListServiceTests
    {
        /// <summary>
        /// In-memory games store answering the calls the game list service makes.
        /// </summary>
        public class MemoryGamesRepository : DispatchProxy
        {
            public Dictionary<string, App> Apps { get; } = new Dictionary<string, App>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case nameof(IGamesRepository.GetAllApps):
                        return Apps.Values.ToList();
                    case nameof(IGamesRepository.AddApps):
                        var apps = ((IEnumerable<App>)args[0]).ToList();
                        apps.ForEach(a => Apps[a.ID] = a);
                        return apps.Count;
                    case nameof(IGamesRepository.ShouldDeleteMultipleApps):
                        return ((List<string>)args[0]).All(Apps.Remove);
                    case nameof(IGamesRepository.GetAppByID):
                        return Apps.TryGetValue((string)args[0], out var app) ? app : null;
                    default:
                        throw new System.NotSupportedException(method.Name);
                }
            }
        }

        [Fact]
        public void PopulatingTheDatabaseStoresTheFoundGamesKeepsUserChoicesAndDropsVanishedOnes()
        {
            var repository = DispatchProxy.Create<IGamesRepository, MemoryGamesRepository>();
            var store = (MemoryGamesRepository)(object)repository;
            store.Apps["racer"] = new App("racer") { FriendlyName = "Racer", IsLauncherFavorite = true, LastUsedDate = 500 };
            store.Apps["old"] = new App("old") { FriendlyName = "Old Game" };
            var service = new GameListService(repository, null);

            var found = new List<App>
            {
                new App("racer") { FriendlyName = "Racer", LastUsedDate = 100 },
                new App("shooter") { FriendlyName = "Shooter" },
            };
            SyncResult result = service.PopulateGamesDatabase(new FileSystem(), found);

            Assert.True(result.HasNewItems);
            Assert.Equal(new[] { "old" }, result.RemovedIdsList);
            Assert.Null(service.GetAppByID("old"));
            Assert.Equal("Shooter", service.GetAppByID("shooter").FriendlyName);
            App racer = service.GetAppByID("racer");
            Assert.True(racer.IsLauncherFavorite);
            Assert.Equal(500, racer.LastUsedDate);
            Assert.Equal(new[] { "racer", "shooter" }, service.GetAppsFromDatabase().Select(a => a.ID).OrderBy(id => id));
        }

        /// <summary>
        /// Games service answering each metadata request with one entry per requested id.
        /// </summary>
        public class EchoGamesApi : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) =>
                System.Threading.Tasks.Task.FromResult(((List<string>)args[0]).Select(id => new GameData { MetadataId = id }).ToList());
        }

        [Fact]
        public void MetadataForOneGameAfterAnotherIsThatGamesOwn()
        {
            var service = new GameListService(null, DispatchProxy.Create<IGamesApi, EchoGamesApi>());

            service.CheckForMetadataWithService(new List<string> { "racer" }).Wait();
            var shooter = service.CheckForMetadataWithService(new List<string> { "shooter" }).Result;

            Assert.Equal(new[] { "shooter" }, shooter.Select(g => g.MetadataId));
        }
    }
}
