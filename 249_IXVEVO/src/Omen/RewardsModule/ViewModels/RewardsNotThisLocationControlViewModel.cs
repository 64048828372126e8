/*
 * Backs the "not this location" onboarding screen. Its only behaviour is to report a view event
 * under the Rewards area each time the view loads.
 */
using Prism.Commands;
using System.Threading.Tasks;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    public sealed class RewardsNotThisLocationControlViewModel : BindableBase
    {
        public RewardsNotThisLocationControlViewModel()
        {
            LoadedCommand = new DelegateCommand(ExecuteLoaded);
        }

        public DelegateCommand LoadedCommand { get; }

        private void ExecuteLoaded()
        {
            // Skipped when AnaLibTrackEvent is null; the tracking task is not awaited.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?
              .SetCurrentViewAndTrackView("Rewards", RewardsAnalytics.RewardsOnboardingNotThisLocationView).ConfigureAwait(false);
        }
    }
}
