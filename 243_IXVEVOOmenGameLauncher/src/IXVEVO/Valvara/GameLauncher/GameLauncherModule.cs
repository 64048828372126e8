/*
 * Registers the game launcher views with Prism regions when the module is initialized, and sends a
 * log line and an activity event describing which branch ran. Which views go into which regions
 * depends on whether the device is a Valvara device and on its exact device type. The class also
 * holds two private factory methods that create the game-time and games repositories.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.GameLauncher.Views;
using IXVEVO.Omen.GamesCommonLib.Repository;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace IXVEVO.Omen.GameLauncher
{
    public class GameLauncherModule : IModule
    {
        /// <summary>
        /// Region and view names used as keys with the region manager. FEATURE_REGION and
        /// MINI_FEATURE_REGION are passed to RegisterViewWithRegion below.
        /// </summary>
        internal static readonly string FEATURE_REGION = "FeatureRegion";
        internal static readonly string MINI_FEATURE_REGION = "MiniFeatureRegion";
        internal static readonly string GAME_INFO_CONTROL = "GameInfoControl";
        internal static readonly string MY_GAMES_WIDGET = "MyGamesWidget";

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The region manager is resolved from the container that Prism passes in, so
            // registration only works once the container has it.
            var regionManager = containerProvider.Resolve<IRegionManager>();

            // On Valvara devices the awareness view is added to the feature region too. Other
            // devices get only the launcher control.
            if (DeviceModel.IsValvara)
            {
                OMENEventSource.Log.Info("OnInitialized Valvara");
                regionManager.RegisterViewWithRegion(FEATURE_REGION, typeof(GameLauncherControl));
                regionManager.RegisterViewWithRegion(FEATURE_REGION, typeof(AwarenessControl));
                // Only the FreestyleRP9Laptop device type also puts GameLauncherControl into the
                // mini region. The same view type is then registered in two regions.
                if (DeviceModel.Instance.GetDevice() == DeviceEnums.DeviceType.FreestyleRP9Laptop)
                {
                    OMENEventSource.Log.Info("Adding MiniFeatureRegion");
                    regionManager.RegisterViewWithRegion(MINI_FEATURE_REGION, typeof(GameLauncherControl));
                }

                // GetType().Name is the runtime type name, so the event text reads like
                // "GameLauncherModule has initialized VALVARA".
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", GetType().Name + " has initialized VALVARA");
            }
            else
            {
                OMENEventSource.Log.Info("OnInitialized Non Valvara");
                regionManager.RegisterViewWithRegion(FEATURE_REGION, typeof(GameLauncherControl));
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", GetType().Name + " has initialized NON-VALVARA");
            }
        }

        private static IGameTimeDataRepository GameTimeDataFactory()
        {
            // Creates the game-time repository with the constructor flag set to true.
            return new GameTimeDataRepository(true);
        }

        private static IGamesRepository GamesRepositoryFactory()
        {
            return new GamesLiteRepository();
        }
    }
}
