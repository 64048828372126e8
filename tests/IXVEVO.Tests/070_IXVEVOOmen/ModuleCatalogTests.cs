using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXVEVO.Omen.Application.Foreground.App.Internal;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using Prism.Modularity;
using Xunit;

namespace IXVEVO.Tests.Foreground
{
    public class ModuleCatalogTests
    {
        /// <summary>
        /// Feature toggle whose ShouldEnable* answers are set per member name; every other answer is false.
        /// </summary>
        public class ToggleProxy : DispatchProxy
        {
            public HashSet<string> Enabled = new HashSet<string>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                return targetMethod.ReturnType == typeof(bool) ? Enabled.Contains(targetMethod.Name) : null;
            }
        }

        private static Dictionary<string, InitializationMode> FeatureRegionModules(params string[] enabled)
        {
            var toggle = DispatchProxy.Create<IFeatureToggle, ToggleProxy>();
            ((ToggleProxy)(object)toggle).Enabled.UnionWith(enabled);
            var catalog = new ModuleCatalog();
            catalog.AddFeatureRegionModules(toggle);
            return catalog.Modules.ToDictionary(m => m.ModuleName, m => m.InitializationMode);
        }

        [Fact]
        public void FeatureRegionModulesFollowTheToggles_GameStoreWinsOverWeGame()
        {
            var all = FeatureRegionModules("ShouldEnableGameStoreFeature", "ShouldEnableWeGame", "ShouldEnableAccountManagement", "ShouldEnableGameLauncher");
            var none = FeatureRegionModules();

            Assert.Contains("GameStoreModule", all.Keys);
            Assert.DoesNotContain("WeGameModule", all.Keys);
            Assert.Contains("LoginManagementModule", all.Keys);
            Assert.Equal(InitializationMode.OnDemand, all["GameLauncherModule"]);
            Assert.Equal(InitializationMode.OnDemand, all["ImageGalleryModule"]);
            Assert.Equal(InitializationMode.WhenAvailable, all["LaunchModule"]);

            Assert.DoesNotContain("GameStoreModule", none.Keys);
            Assert.DoesNotContain("LoginManagementModule", none.Keys);
            Assert.DoesNotContain("GameLauncherModule", none.Keys);
            Assert.Contains("UnifiedLogin", none.Keys);
        }

        [Fact]
        public void BroadcastArgumentReachesTheOnDemandModuleThatAddsItsPage()
        {
            var page = LaunchPageArguments.Pages["omencommandcenter:omenbroadcastcontrol"].Feature;
            var module = MenuPages.ModuleOf(page);

            Assert.Equal("PritaTor", module);
            Assert.Equal(InitializationMode.OnDemand, FeatureRegionModules()[module]);
        }
    }
}
