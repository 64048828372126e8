/*
 * Runs the Kimura picture page on the older AccessoryMonitorPictureBaseViewModel and adds one
 * bindable flag that tells the view whether to show a warning page.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class KimuraPictureControlViewModel : AccessoryMonitorPictureBaseViewModel
    {
        private bool _warningPageVisible;

        public KimuraPictureControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {
        }

        public bool WarningPageVisible
        {
            get => _warningPageVisible;
            set => SetProperty(ref _warningPageVisible, value);
        }

        /// <summary>
        /// The check is made on every navigation, so the flag reflects the connected list at that
        /// moment.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // Show the warning page when there is no connected Kimura DP
            WarningPageVisible = AccessoryDisplayHelper.Instance.ConnectedKimura_DP.Count == 0;
        }
    }
}
