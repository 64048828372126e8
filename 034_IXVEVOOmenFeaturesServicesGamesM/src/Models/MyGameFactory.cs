/*
 * Builds MyGame objects from services injected once into the factory, so callers only need to call
 * CreateMyGame. The six stored services are handed to every game it creates, so those games share
 * the same instances. Each call also constructs a new SteamInstallerService from the shared event
 * aggregator and registry service, so every game gets its own installer object.
 */
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Services;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    public sealed class MyGameFactory : IMyGameFactory
    {
        /// <summary>
        /// No argument is null-checked here; each value is stored as given and passed unchanged to
        /// every MyGame.
        /// </summary>
        public MyGameFactory(
            IEventAggregator eventAggregator,
            IRegistryService registryService,
            IFeatureToggle featureToggle,
            IImageCacheService imageCacheService,
            IBoostService boostService,
            IOmenAIToggleHelper omenAIToggleHelper)
        {
            EventAggregator = eventAggregator;
            RegistryService = registryService;
            FeatureToggle = featureToggle;
            ImageCacheService = imageCacheService;
            BoostService = boostService;
            OmenAIToggleHelper = omenAIToggleHelper;
        }

        private IEventAggregator EventAggregator { get; }

        private IRegistryService RegistryService { get; }

        private IFeatureToggle FeatureToggle { get; }

        private IImageCacheService ImageCacheService { get; }

        private IBoostService BoostService { get; }

        private IOmenAIToggleHelper OmenAIToggleHelper { get; }

        public MyGame CreateMyGame()
        {
            // The argument order must match the MyGame constructor: the per-game installer sits
            // between the image cache service and the boost service.
            return new MyGame(
                EventAggregator,
                RegistryService,
                FeatureToggle,
                ImageCacheService,
                new SteamInstallerService(EventAggregator, RegistryService), BoostService,
                OmenAIToggleHelper);
        }
    }
}
