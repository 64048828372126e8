/*
 * Decides whether a boost prompt should appear for a game and whether an open prompt should close.
 * A prompt should close only once the app is no longer running. Game nodes are checked with
 * IsAppRunning first, and every app is then checked with IsProcessRunning. Display requires all of
 * these: the feature toggle on, a launcher other than custom or uwp, BoostAll off, the game's own
 * booster off, the don't-ask-again setting off, and the game absent from the view model's static
 * opt-out list.
 */
using System;
using IXVEVO.Omen.Core.Common.PowerShellWrapper;
using IXVEVO.Omen.Core.Common.ProcessWrapper;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    /// <summary>
    /// This class manages the boost notification display in the ValvaraCommandCenter.
    /// </summary>
    public class BoostNotificationDisplayHandler : IBoostNotificationDisplayHandler
    {
        private readonly IFeatureToggle _featureToggle;
        private readonly IGameLauncher _gameLauncher;
        private readonly IOmenCommandCenterSettingsProvider _valvaraCommandCenterRegistry;
        private readonly IBoostService _boostService;

        /// <summary>
        /// Default wiring: each registry-backed collaborator gets its own new
        /// WindowsRegistryService, and the feature toggle is the shared FeatureToggle.Instance.
        /// </summary>
        public BoostNotificationDisplayHandler() : this(new OmenCommandCenterSettingsProvider(new WindowsRegistryService()),
            new GameLauncher(new ProcessWrapper(), new PowerShellWrapper()), FeatureToggle.Instance, new BoostService(new WindowsRegistryService()))
        {
        }

        /// <summary>
        /// Takes every collaborator explicitly so callers in the same assembly can pass
        /// substitutes; any null argument throws ArgumentNullException naming that parameter.
        /// </summary>
        internal BoostNotificationDisplayHandler(IOmenCommandCenterSettingsProvider valvaraCommandCenterRegistry,
            IGameLauncher gameLauncher, IFeatureToggle featureToggle, IBoostService boostService)
        {
            _valvaraCommandCenterRegistry = valvaraCommandCenterRegistry ?? throw new ArgumentNullException(nameof(valvaraCommandCenterRegistry));
            _gameLauncher = gameLauncher ?? throw new ArgumentNullException(nameof(gameLauncher));
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
            _boostService = boostService ?? throw new ArgumentNullException(nameof(boostService));
        }

        /// <summary>
        /// Returns false, meaning keep the prompt, while the app still runs. For a game node,
        /// IsAppRunning is tried first. If it reports not running, or the node is not a game,
        /// IsProcessRunning decides. For example, a non-game app whose process is alive gives
        /// false, and one with no process gives true.
        /// </summary>
        public bool ShouldCloseBoostNotification(App app)
        {
            if (app.NodeType.Equals(NodeType.game) && _gameLauncher.IsAppRunning(app))
            {
                return false;
            }

            if (_gameLauncher.IsProcessRunning(app))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the boost notification should be displayed to the user.
        /// </summary>
        public bool ShouldDisplayBoostNotification(MyGame game)
        {
            // With the default BoostService this read can create the BoostAll value if it is
            // missing, so calling this method may write to the registry even when it returns
            // false.
            bool isBoostAllEnabled = _boostService.GetOrCreateBoostAllRegistryKeyValue();

            // A missing DontAskAgainBoost value reads as false, so the prompt stays allowed until
            // the user opts out.
            bool isDoNotAskAgainEnabled = _valvaraCommandCenterRegistry.GetBooleanValue(GameLauncherStatics.DontAskAgainBoost, false);
            // Both registry reads above run every time, but && short-circuits here: once the
            // feature toggle is off, the launcher, booster and opt-out list checks are skipped.
            var shouldDisplayBoostNotification = _featureToggle.ShouldEnableBoostNotification() &&
                   game.GameNode.Launcher != Platform.custom &&
                   game.GameNode.Launcher != Platform.uwp &&
                   !isBoostAllEnabled &&
                   !game.IsGameBoosterEnabled &&
                   !isDoNotAskAgainEnabled &&
                   !BoostNotificationViewModel.GameBoostNotificationOptOutList.Contains(game);

            return shouldDisplayBoostNotification;
        }
    }
}
