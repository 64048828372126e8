/*
 * A Prism module that, on initialization, registers the GameLauncherControl view with named
 * regions through the region manager, so the view is placed when those regions exist. Both device
 * branches register it in FeatureRegion and send a UIActivityEvent saying whether the OMEN or
 * NON-OMEN path ran.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Container.Extensions;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using MyGamesViewV2 = IXVEVO.Omen.Features.Services.Games.Module.Views.GameLauncherControl;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.Features.Services.Games.Module
{
    public partial class GameLauncherModule : IModule
    {
        /// <summary>
        /// Each region name is the property's own name via nameof, so renaming a property changes
        /// the string that any region declaration must match.
        /// </summary>
        internal static string FeatureRegion => nameof(FeatureRegion);
        internal static string MiniFeatureRegion => nameof(MiniFeatureRegion);
        internal static string MyGamesWidget => nameof(MyGamesWidget);


        /// <inheritdoc />
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Omen devices get the library view in the main region. Drax (DRX) devices also get it in
            // a second, smaller region.
            if (DeviceModel.IsOmen)
            {
                var regionManager = containerProvider.Resolve<IRegionManager>();
                this.LogInfo("Device Model is an Omen", nameof(OnInitialized)); 
                regionManager.RegisterViewWithRegion(FeatureRegion, typeof(MyGamesViewV2));

                // This check is reached only inside the Omen branch, so a non-Omen device never
                // gets the MiniFeatureRegion registration.
                if (DeviceModel.Instance.GetDevice() == DeviceType.DRX)
                {
                    this.LogInfo("Adding MiniFeatureRegion", nameof(OnInitialized));
                    regionManager.RegisterViewWithRegion(MiniFeatureRegion, typeof(MyGamesViewV2));
                }
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"{GetType().Name} has initialized OMEN");
            }
            else
            {
                var regionManager = containerProvider.Resolve<IRegionManager>();
                this.LogInfo("Device Model is Non Omen", nameof(OnInitialized));
                regionManager.RegisterViewWithRegion(FeatureRegion, typeof(MyGamesViewV2));
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"{GetType().Name} has initialized NON-OMEN");
            }
        }
    }
}
