/*
 * Decides whether the boost prompt should appear for a game and whether an open prompt should
 * close for an app. The display check combines two settings read through the registry wrapper with
 * a feature toggle, the game's own booster flag and the static opt-out list on the notification
 * view model. The close check asks the launcher whether the app is still running.
 */
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.GameLauncher.ViewModels;
using System;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameList.Interfaces;

namespace IXVEVO.Omen.GameLauncher
{
    public class BoostNotificationDisplayHandler : IBoostNotificationDisplayHandler
    {
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        private readonly IGameLauncher _gameLauncher;
        private readonly IFeatureToggle _featureToggle;

        /// <summary>
        /// The public constructor wires the concrete registry, the launcher and the toggle
        /// singleton. The internal one accepts substitutes and rejects null for each of them.
        /// </summary>
        public BoostNotificationDisplayHandler() : this(new OmenCommandCenterRegistry(), new GamesCommonLib.GameList.GameLauncher(), FeatureToggle.Instance)
        { }

        internal BoostNotificationDisplayHandler(IOmenCommandCenterRegistry omenCommandCenterRegistry, IGameLauncher gameLauncher, IFeatureToggle featureToggle)
        {
            _omenCommandCenterRegistry = omenCommandCenterRegistry ?? throw new ArgumentNullException(nameof(omenCommandCenterRegistry));
            _gameLauncher = gameLauncher ?? throw new ArgumentNullException(nameof(gameLauncher));
            _featureToggle = featureToggle ?? throw new ArgumentNullException(nameof(featureToggle));
        }

        public bool ShouldDisplayBoostNotification(MyGame game)
        {
            // The Try results are ignored, so only the out values feed the decision.
            _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.BoostAll, out bool BoostAllValue);
            _omenCommandCenterRegistry.TryGetValueFromSettings(GameLauncherStatics.DontAskAgainBoost, out bool DontAskAgainValue);
            return _featureToggle.ShouldEnableBoostNotification()
                && !BoostAllValue
                && !game.IsGameBoosterEnabled
                && !DontAskAgainValue
                && !BoostNotificationViewModel.GameBoostNotificationOptOutList.Contains(game);
        }

        public bool ShouldCloseBoostNotification(App app)
        {
            // Games get the already-running test first, then any app gets the process handler
            // test. The method returns true, so the prompt closes, only when neither test reports
            // the app running.
            if (app.NodeType.Equals(NodeType.Game) &&  _gameLauncher.IsAppAlreadyRunning(app))
            {
                return false;
            }
            if (_gameLauncher.IsProcessRunningHandler(app))
            {
                return false;
            }
            return true;
        }

    }

}
