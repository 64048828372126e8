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

        [Fact]
        public void RequestsReachThePagesTheirPublishersName_AndPagesBearTheNamesTheirModulesAdd()
        {
            // The gallery's upload (UploadFailureViewModel, the upload toast): the gallery module's upload page.
            Assert.Equal(("ImageUploadControl", (string)null), MenuPages.RouteOf("ImageGalleryControlV2", "ImageUploadControl"));
            Assert.Equal("ImageGalleryModule", MenuPages.ModuleOf("ImageUploadControl"));
            // RewardsUtility and the rewards toasts: RewardsV3, which reads the tab from NavigateToKey.
            Assert.Equal(("RewardsV3", "InProgressRewards"), MenuPages.RouteOf("RewardsV3", "InProgressRewards"));
            // The cleaner toast: the cleaner page, not the booster.
            Assert.Equal(("SystemCleanerControl", (string)null), MenuPages.RouteOf("GameBoosterControl", "SystemCleanerControl"));

            // The Kimura display's pages and the Drax settings page are the views their modules add.
            var catalog = new[] { "AccessoryMonitorLightingModule", "AccessoryMonitorPictureModule", "DraxSettingControl" };
            Assert.Equal(new[] { "KimuraLightingControl", "KimuraPictureControl" }, MenuPages.AccessoryPages(new[] { "DisplayLighting", "DisplayPerformance", "DisplayPicture" }, catalog));
            // McCree's macro page is the one 167 adds; its settings page is 172's, which this catalog lacks.
            Assert.Equal(new[] { "AccessoryMouseMacroV2Control" }, MenuPages.AccessoryPages(new[] { "McCreeMacro", "McCreeSetting" }, new[] { "AccessoryMouseMacroModuleV2" }));
            Assert.Equal(new[] { "DraxSettingV2UI" }, MenuPages.DevicePages(new[] { DeviceFeature.DrugDetection }, catalog));
            Assert.Equal("DraxSettingControl", MenuPages.ModuleOf("DraxSettingV2UI", catalog));
            // A display's settings, overlay, audio and input-switch pages are the ones 042, 018 and 032 add.
            Assert.Equal(new[] { "MegaDrivePictureControl", "MegaDriveLightingControl", "MegaDriveSettingControl", "MegaDriveOverlayControl", "MegaDriveAudioControl", "MegaDriveGearSwitchControl" },
                MenuPages.AccessoryPages(new[] { "MegaDrivePicture", "MegaDriveLighting", "MegaDriveSettings", "MegaDriveOverlay", "MegaDriveAudio", "MegaDriveGearSwitch" },
                    new[] { "AccessoryMonitorPictureModule", "AccessoryMonitorLightingModule", "AccessoryMonitorDisplayModule", "AccessoryMonitorAudioModule", "AccessoryMonitorGearSwitchModule" }));
        }
    }
}
