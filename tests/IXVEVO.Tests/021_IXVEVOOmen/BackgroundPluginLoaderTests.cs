using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IXVEVO.Omen.Application.Background.App;
using IXVEVO.Omen.Core.Background.Basic;
using Xunit;

namespace IXVEVO.Tests.BackgroundHost
{
    public class BackgroundPluginLoaderTests
    {
        [Fact]
        public void OnlyNamedPluginsFoundInTheFolderAreMappedOnce()
        {
            string folder = Path.Combine(Path.GetTempPath(), "bg-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                foreach (var name in new[] { "IXVEVO.Omen.Background.FourZone.dll", "IXVEVO.Omen.Background.FourZoneOld.dll", "IXVEVO.Omen.Background.RewardsBg.dll" })
                {
                    File.WriteAllText(Path.Combine(folder, name), string.Empty);
                }
                var found = new DirectoryInfo(folder).GetFiles("*.dll").ToList();
                found.AddRange(new DirectoryInfo(folder).GetFiles("IXVEVO.Omen.Background.*.dll"));
                var map = new Dictionary<string, string> { ["IXVEVO.Omen.Features.Services.Games.Background"] = "fixed" };
                var arguments = new object[] { map, found, new List<string> { "IXVEVO.Omen.Background.FourZone", "IXVEVO.Omen.Background.TuringBg" } };

                typeof(FeatureConfig).GetMethod("ConfigFeatureList", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);

                map = (Dictionary<string, string>)arguments[0];
                Assert.Equal(2, map.Count);
                Assert.Equal("fixed", map["IXVEVO.Omen.Features.Services.Games.Background"]);
                Assert.Equal(Path.Combine(folder, "IXVEVO.Omen.Background.FourZone.dll"), map["IXVEVO.Omen.Background.FourZone"]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void EveryPluginBesideTheHostHasTheEntryItsNameGives()
        {
            string folder = Path.GetDirectoryName(typeof(FeatureConfig).Assembly.Location);
            // The names the host builds: the "IXVEVO.Omen.Background." features and its fixed list.
            var fixedNames = new[] { "IXVEVO.Omen.Features.Hardware.HidMailroom.Background", "IXVEVO.Omen.Features.Services.Profiles.Background",
                                     "IXVEVO.Omen.Features.Services.Games.Background", "IXVEVO.Omen.Features.Services.Notifications.Background",
                                     "IXVEVO.Omen.Core.Mqtt.Background", "IXVEVO.Omen.Features.Services.Gallery.Background",
                                     "IXVEVO.Omen.Features.Services.GameStore.Background" };
            var plugins = Directory.GetFiles(folder, "IXVEVO.Omen.*.dll")
                .Select(Path.GetFileNameWithoutExtension)
                .Where(name => name.StartsWith("IXVEVO.Omen.Background.") || fixedNames.Contains(name))
                .ToList();

            Assert.Contains(FeatureConfig.OC_AMD_ASSEMBLY_NAME, plugins);
            Assert.Contains(FeatureConfig.OMEN_OC_ASSEMBLY_NAME, plugins);
            Assert.All(fixedNames, name => Assert.Contains(name, plugins));
            Assert.True(plugins.Count > 40, plugins.Count.ToString());
            foreach (var name in plugins)
            {
                var entry = Assembly.LoadFrom(Path.Combine(folder, name + ".dll")).GetType(name + ".Entry");
                Assert.True(entry != null && typeof(IBackgroundProject).IsAssignableFrom(entry), name);
            }
        }
    }
}
