using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using Xunit;
using DeviceFeature = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceFeature;

namespace IXVEVO.Tests.Menu
{
    public class MenuPagesTests
    {
        [Fact]
        public void DeviceGearHoldsThePagesOfTheCatalogsModules_AndEachPageNamesItsModule()
        {
            // An AMD machine: the catalog added the AMD overclocking module, not the network booster's.
            var catalog = new[] { "HomeControl", "PerformanceControlModule", "OverclockingAMDControl", "FanControl", "LCDDisplayControl", "SystemOptimizerModule" };
            var features = new[] { DeviceFeature.Scenes, DeviceFeature.PerformanceControl, DeviceFeature.Overclocking, DeviceFeature.OverclockingControl, DeviceFeature.NetworkBooster, DeviceFeature.FanControl };

            var pages = MenuPages.DevicePages(features, catalog);

            Assert.Equal(new[] { "HomeControl", "PerformanceControl", "OverclockingAMDControl", "FanControl", "LCDDisplayControl" }, pages);
            // A tile asking for the Intel page reaches the page and module this machine has.
            Assert.Equal("OverclockingAMDControl", MenuPages.MenuPageOf("OverclockingControl", pages));
            Assert.Equal("OverclockingAMDControl", MenuPages.ModuleOf("OverclockingControl", catalog));
            Assert.Equal("PerformanceControlModule", MenuPages.ModuleOf("PerformanceControl"));
            Assert.Equal("SystemOptimizerModule", MenuPages.ModuleOf("GameBoosterControl"));
            Assert.Equal("AccessoryMonitorPictureModule", MenuPages.ModuleOf("JawaPictureControl"));
            Assert.Null(MenuPages.ModuleOf("LaunchView"));
            Assert.Equal(new[] { "OptimizerLauncherControl" }, System.Linq.Enumerable.Select(MenuPages.ServicePages(catalog), s => s.Page));
        }
    }
}
