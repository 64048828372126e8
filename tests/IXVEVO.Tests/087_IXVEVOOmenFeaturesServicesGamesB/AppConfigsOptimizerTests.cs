using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Background;
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using Prism.Events;
using Xunit;

namespace IXVEVO.Tests.GamesBackground
{
    // Optimizing a game rewrites each of its config files only after backing every one of them up.
    public class AppConfigsOptimizerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "cfgopt-" + Guid.NewGuid().ToString("N"));

        // Answers every call with the default of its return type; a registry key is another such answer.
        public class Defaults : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                var type = method.ReturnType;
                if (type == typeof(IRegistryKey))
                {
                    return Create<IRegistryKey, Defaults>();
                }
                return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        public AppConfigsOptimizerTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public async Task OptimizeAppConfigsAsync_BacksUpEveryConfigFile()
        {
            string a = Path.Combine(_dir, "a.ini"), b = Path.Combine(_dir, "b.ini");
            File.WriteAllText(a, "a=0");
            File.WriteAllText(b, "b=0");
            // An earlier attempt had already backed up the first file.
            string saved = Path.Combine(_dir, GamesBgConstants.SAVED_CONFIGS_DIRECTORY, "1");
            Directory.CreateDirectory(saved);
            File.Copy(a, Path.Combine(saved, "a.ini"));
            var app = new App("1") { MetadataId = "m1", OmenAIIteration = "1", ConfigFilePaths = new[] { a, b }, FullIconPath = "no-game-" + Guid.NewGuid().ToString("N") + ".exe" };
            var files = new[] { a, b }.Select(p => new OptimizeConfigFileInfo(new AppConfigFileReadResult(new AppConfigFileReadSuccess(p, File.ReadAllText(p), p)), "optimized")).ToList();
            var optimizer = new AppConfigsOptimizer(DispatchProxy.Create<IRegistryService, Defaults>(), DispatchProxy.Create<IGamesRepository, Defaults>(), new EventAggregator());

            Assert.True(await optimizer.OptimizeAppConfigsAsync(new OptimizeAppInfo(app, DateTime.UtcNow, 60, files, "", "")));

            Assert.Equal("optimized", File.ReadAllText(b));
            Assert.Equal("b=0", File.ReadAllText(Path.Combine(saved, "b.ini")));
        }
    }
}
