/*
 * Backs the location-permission onboarding screen. Loading it records a view event under the
 * Rewards area. Continuing without location flags the skip through RewardsCommandPipeUtility and
 * then navigates on to the rewards screen.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsModule.Utilities;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    public sealed class RewardsLocationControlViewModel : BindableBase
    {
        private readonly IRegionManager _regionManager;

        public RewardsLocationControlViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;

            LoadedCommand = new DelegateCommand(ExecuteLoaded);
            ContinueWithoutLocationCommand = new DelegateCommand(ExecuteContinueWithoutLocation);
        }

        public DelegateCommand ContinueWithoutLocationCommand { get; }
        public DelegateCommand LoadedCommand { get; }

        private void ExecuteContinueWithoutLocation()
        {
            // The skip is flagged before navigating, and NavigateToRewardsScreen receives null as
            // its target.
            RewardsCommandPipeUtility.SkipLocation(true);
            RewardsUtility.NavigateToRewardsScreen(_regionManager, null);
        }

        private void ExecuteLoaded()
        {
            // Skipped when AnaLibTrackEvent is null; the tracking task is not awaited.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?
              .SetCurrentViewAndTrackView("Rewards", RewardsAnalytics.RewardsTurnOnLocationPermissionView).ConfigureAwait(false);
        }
    }
}
