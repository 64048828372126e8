/*
 * Turns Omen AI off when privacy settings no longer permit it. EvaluateAndDisableOmenAIIfNecessary
 * checks that either Omen AI feature flag is on and that analytics or personalized suggestions are
 * disabled. If so, it stores false in the global toggle registry value through
 * IOmenAIToggleHelper, clears IsOmenAIActive on each repository game that has it and saves those
 * games, then publishes false on both the global and individual toggle events.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using Prism.Events;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Common.Utils
{
    /// <summary>
    /// Handles the state management of the OmenAI global toggle
    /// </summary>
    public class OmenAIStateManager
    {
        #region Constructors
        public OmenAIStateManager(IEventAggregator eventAggregator,
            IGamesRepository gamesRepository,
            IPrivacyConfiguration privacySettingsService,
            IFeatureToggle featureToggle,
            IOmenAIToggleHelper omenAIToggleHelper)
        {
            EventAggregator = eventAggregator;
            GamesRepository = gamesRepository;
            PrivacyConfiguration = privacySettingsService;
            FeatureToggle = featureToggle;
            OmenAIToggleHelper = omenAIToggleHelper;
        }
        #endregion

        #region Properties
        private IEventAggregator EventAggregator { get; }
        private IFeatureToggle FeatureToggle { get; }
        private IGamesRepository GamesRepository { get; }
        /// <summary>
        /// Either feature flag is enough, and with both off nothing is ever disabled here.
        /// </summary>
        private bool IsOmenAIFeatureEnabled => FeatureToggle.ShouldEnableOmenAIMvp() || FeatureToggle.ShouldEnableOmenAIPostCes();
        private IOmenAIToggleHelper OmenAIToggleHelper { get; }
        private IPrivacyConfiguration PrivacyConfiguration { get; }
        #endregion

        #region Methods

        /// <summary>
        /// When the OmenAI feature is enabled, checks if we should disable OmenAI
        /// then disables OmenAI if needed
        /// </summary>
        public void EvaluateAndDisableOmenAIIfNecessary()
        {
            if (ShouldDisableOmenAI())
            {
                // Stored state is switched off before the events go out, so anything that reads
                // the registry or the repository while handling them already sees Omen AI off.
                OmenAIToggleHelper.SetOmenAIGlobalToggleRegistryKeyValue(false);
                DisableOmenAIForGames();
                PublishToggleEvents();
            }
        }

        private void DisableOmenAIForGames()
        {
            // ToList takes a snapshot of the active games, so the same objects are both changed
            // and passed to AddApps.
            var omenAIEnabledGames = GamesRepository.GetAllGames().Where(game => game.IsOmenAIActive).ToList();
            if (omenAIEnabledGames.Any())
            {
                foreach (var omenAIEnabledGame in omenAIEnabledGames)
                {
                    omenAIEnabledGame.IsOmenAIActive = false;
                }
                // Only the changed games are passed back, and when none were active the repository
                // is not called.
                GamesRepository.AddApps(omenAIEnabledGames);
            }
        }

        private void PublishToggleEvents()
        {
            EventAggregator.Publish<OmenAIGlobalToggleEvent, bool>(false);
            EventAggregator.Publish<OmenAIIndividualToggleEvent, bool>(false);
        }

        private bool ShouldDisableOmenAI()
        {
            // For example, MVP flag on, analytics on and personalized suggestions off gives true;
            // a null privacy configuration always gives false, so nothing is disabled.
            return IsOmenAIFeatureEnabled && PrivacyConfiguration != null && (!PrivacyConfiguration.IsAnalyticsEnabled || !PrivacyConfiguration.IsPersonalizedSuggestionsEnabled);
        }
        #endregion
    }
}
