/*
 * Backs the location-needed view without keeping any state. The loaded command records an
 * analytics view for the Rewards area, and the request command calls
 * RewardsCommandPipeUtility.RequestLocationFromMobile directly.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using static IXVEVO.Omen.RewardsModule.ViewModels.LearnMoreDialogViewModel;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    public sealed class LocationNeededViewModel : BindableBase
    {
        #region Constructors

        public LocationNeededViewModel()
        {
            LoadedCommand = new DelegateCommand(ExecuteLoaded);
            RequestMobileLocationCommand = new DelegateCommand(RewardsCommandPipeUtility.RequestLocationFromMobile);
        }

        public DelegateCommand  LoadedCommand { get; }
        public DelegateCommand RequestMobileLocationCommand { get; }

        #endregion

        /// <summary>
        /// The returned task is not awaited, so loading does not wait for analytics.
        /// </summary>
        private void ExecuteLoaded()
        {
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView("Rewards", RewardsAnalytics.RewardsNeedLocationView).ConfigureAwait(false);
        }
    }
}
