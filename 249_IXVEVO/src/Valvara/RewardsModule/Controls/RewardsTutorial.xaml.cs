/*
 * Drives a rewards tutorial by pointing each tutorial tip at a live element of the main window.
 * When a tip shows or departs, Rewards_Tips_Showing or Rewards_Tips_Departing picks a handler
 * property by the tip's name. The constructor fills those properties with the private handlers.
 * Those handlers move the view model to the matching page, then find the target by walking named
 * content controls from the main window, using WaitForElement while the view is still loading.
 * Scale changes reach the tutorial through a subscription made in the constructor and removed in
 * the callback passed to TutorialExit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.RewardsModule.ViewModels;
using IXVEVO.Omen.Shared.UI.Tutorials;
using System.Linq;
using System.Threading;

namespace IXVEVO.Omen.RewardsModule.Controls
{
    /// <summary>
    /// Interaction logic for RewardTutorial.xaml
    /// </summary>
    public partial class RewardsTutorial : UserControl
    {
        /// <summary>
        /// Sets the default handler for every tip stage. Because the properties are public and
        /// settable, a caller may replace a stage's handler after construction.
        /// </summary>
        public RewardsTutorial()
        {
            InitializeComponent();

            ChooseYourPathShowing = Rewards_ChooseYourPath_Showing;
            DiscoverNewGamesShowing = Rewards_DiscoverNewGames_Showing;
            DiscoverNewGamesDeparting = Rewards_DiscoverNewGames_Departing;
            KeepTrackOfYourProgressShowing = Rewards_KeepTrackOfYourProgress_Showing;
            KeepTrackOfYourProgressDeparting = Rewards_KeepTrackOfYourProgress_Departing;
            ReapTheRewardsShowing = Rewards_ReapTheRewards_Showing;
            ReapTheRewardsDeparting = Rewards_ReapTheRewards_Departing;

            // The matching Unsubscribe is in the callback given to ViewModel.TutorialExit in
            // Tutorial_TutorialExited.
            TutorialScaleEvent.Instance.Subscribe(SendRewardsTutorialScale);
        }

        private void SendRewardsTutorialScale(double scale)
        {
            TutorialsRewards?.ChangeTutorialScale(scale);
        }

        /// <summary>
        /// Casts on every access, so a DataContext of another type throws InvalidCastException, and
        /// a null DataContext makes the handlers fail when they use it.
        /// </summary>
        private RewardsDashboardControlV3ViewModel ViewModel => (RewardsDashboardControlV3ViewModel)DataContext;

        // get the item a names recursively from the mainwindow, classic means contentcontrol which contains the previous element
        private FrameworkElement FindNameUnderContentControls(params string[] names)
        {
            var currentElement = Application.Current.MainWindow as FrameworkElement;
            // Every name but the last must be a ContentControl found in the current element; the
            // walk then steps into its Content. For ("TabMenu", "MenuCollection"), TabMenu is
            // looked up in the main window and MenuCollection is looked up inside TabMenu's
            // content.
            for (int i = 0; i < names.Length - 1; i++)
            {
                var cocontrol = currentElement?.FindName(names[i]) as ContentControl;
                if (cocontrol == null)
                {
                    // the first name is considered as a loader. If the first content control is not loaded anymore (some way unloaded), return.
                    return null;
                }
                // A Content that is not a FrameworkElement becomes null, so the final lookup below
                // returns null.
                currentElement = cocontrol.Content as FrameworkElement;
            }

            // The underlying logic follows MainWindow.xaml. There is a content control contains the whole dashboard. 
            // And the inner content control contains the specific dashboard page.
            return currentElement?.FindName(names[names.Length - 1]) as FrameworkElement;
        }

        // it is from the left navigation menu on the MainWindow to find a tab and return this tab UI element
        private FrameworkElement GetTabElement(string tabName)
        {
            // Returns null when the tab menu or its item list is not loaded, and callers fall back
            // to the main window.
            ItemsControl itemsControl = (ItemsControl)FindNameUnderContentControls("TabMenu", "MenuCollection");
            if (itemsControl == null)
            {
                return null;
            }
            // SingleOrDefault throws if two menu items carry the same MenuData, and gives null if
            // none does.
            var item = itemsControl.Items?.OfType<IMenuItem>()?.Where(menuItem => menuItem.MenuData == tabName)?.SingleOrDefault();
            if (item == null)
            {
                return null;
            }

            // The container can still be null when the item has no generated container yet.
            return (FrameworkElement)itemsControl.ItemContainerGenerator?.ContainerFromItem(item);
        }

        private void TestAnchor_Click(object sender, RoutedEventArgs e)
        {
            ((RewardsDashboardControlV3ViewModel)DataContext).IsTutorialOpen = true;
        }

        public EventHandler ChooseYourPathShowing { get; set; }
        public EventHandler DiscoverNewGamesShowing { get; set; }
        public EventHandler DiscoverNewGamesDeparting { get; set; }
        public EventHandler KeepTrackOfYourProgressShowing { get; set; }
        public EventHandler KeepTrackOfYourProgressDeparting { get; set; }
        public EventHandler ReapTheRewardsShowing { get; set; }
        public EventHandler ReapTheRewardsDeparting { get; set; }

        // this is choose your path event    
        private void Rewards_DiscoverNewGames_Showing(object sender, EventArgs e)
        {
            if (sender is TutorialTip tooltipElement)
            {
                // Switches the dashboard to the challenges view first, so the visibility check
                // below sees the result of the switch.
                ViewModel.AvailableChallengesCommand.Execute();
                if (ViewModel.AvailableChallengesVisibility == Visibility.Visible)
                {
                    // waits until challenges are shown so the element is loaded the focus can be on the first challenge
                    var availableChallengesList = WaitForElement(
                        () => FindNameUnderContentControls("FeatureRegion", "RewardsRegion", "AvailableRewards", "AvailableChallengesList")) as ItemsControl;
                    // An empty or missing list has no first container, so the tip points at the
                    // select-challenge text instead.
                    if (availableChallengesList == null || availableChallengesList.Items.Count == 0)
                    {
                        tooltipElement.Target = FindNameUnderContentControls("FeatureRegion", "RewardsRegion", "AvailableRewards", "SelectChallengeTextBlock");
                    }
                    else
                    {
                        // Waits a second time because item containers can be generated after the
                        // list itself appears.
                        tooltipElement.Target = WaitForElement(() => (FrameworkElement)availableChallengesList.ItemContainerGenerator.ContainerFromIndex(0));
                    }
                }
                else
                {
                    // When the challenges view did not become visible, the tip points at the
                    // toggle that opens it.
                    tooltipElement.Target = FindNameUnderContentControls("FeatureRegion", "RewardsRegion", "AvailableRewards", "AvailableRewardsToggle");
                }
            }
        }
        private void Rewards_DiscoverNewGames_Departing(object sender, EventArgs e)
        {
            ViewModel.AvailableRewardsCommand.Execute();
        }

        private void Rewards_KeepTrackOfYourProgress_Showing(object sender, EventArgs e)
        {
            ((TutorialTip)sender).Target = GetTabElement("InProgressRewards") ?? Application.Current.MainWindow;
            ViewModel.ToggleMenuButton(RewardsModuleStatics.RewardsTutorial_KeepTrackOfYourProgress_Showing);
        }

        private void Rewards_KeepTrackOfYourProgress_Departing(object sender, EventArgs e)
        {
            ViewModel.ToggleMenuButton(RewardsModuleStatics.RewardsTutorial_KeepTrackOfYourProgress_Departing);
        }
        private void Rewards_ReapTheRewards_Showing(object sender, EventArgs e)
        {
            // Switches to the completed-rewards page before the search, because
            // NewlyWonRewardsHeader is looked up under HistoricalRewards.
            ViewModel.OnRewardsSubMenuChanged("CompletedRewards");

            var element = WaitForElement(() =>
                FindNameUnderContentControls("FeatureRegion", "RewardsRegion", "HistoricalRewards", "NewlyWonRewardsHeader"));
            ((TutorialTip)sender).Target = element ?? Application.Current.MainWindow;
            ViewModel.ToggleMenuButton(RewardsModuleStatics.RewardsTutorial_ReapTheRewards_Showing);
        }
        private void Rewards_ReapTheRewards_Departing(object sender, EventArgs e)
        {
            // Returns to the main rewards page that Rewards_ReapTheRewards_Showing left.
            ViewModel.OnRewardsSubMenuChanged("RewardsV3");
            ViewModel.ToggleMenuButton(RewardsModuleStatics.RewardsTutorial_ReapTheRewards_Departing);
        }
        private void Rewards_ChooseYourPath_Showing(object sender, EventArgs e)
        {
            // Falls back to the main window when the toggle does not appear within the wait.
            var element = WaitForElement(() =>
                    FindNameUnderContentControls("FeatureRegion", "RewardsRegion", "AvailableRewards", "AvailableRewardsToggle"));

            ((TutorialTip)sender).Target = element ?? Application.Current.MainWindow;
        }

        // the timeout is 5 seconds, so be careful with synchronous calls
        private FrameworkElement WaitForElement(Func<FrameworkElement> elementGetter)
        {
            // 34 tries at counter 0, 150, …, 4950, so the loop blocks the UI thread for a little
            // over 5 seconds before it returns null.
            const int step = 150; // in ms
            const int timeout = 5000; // in ms
            for (int counter = 0; counter < timeout; counter += step)
            {
                var element = elementGetter();
                if (element != null)
                {
                    return element;
                }
                Thread.Sleep(step);
                // An empty Invoke at ContextIdle priority lets queued dispatcher work of higher
                // priority, such as layout and loading, run between tries. Without it, the
                // sleeping UI thread could never build the awaited element.
                Dispatcher.Invoke(() => { }, DispatcherPriority.ContextIdle);
            }
            return null;
        }

        /// <summary>
        /// Tip names that match no case are ignored. The first tip shown depends on which rewards
        /// view was open when the tutorial started.
        /// </summary>
        private void Rewards_Tips_Showing(object sender, EventArgs e)
        {
            if (sender is TutorialTip tooltip)
            {
                switch (tooltip.Name)
                {
                    case "TutorialRewardsAvailableRewards": // This case used when tutorial started on rewards page, Available Challenges view is showing
                        ChooseYourPathShowing?.Invoke(sender, e);
                        break;
                    case "TutorialsRewardsChallenges": // This case used when tutorial started on rewards page, Available Rewards view is showing
                        DiscoverNewGamesShowing?.Invoke(sender, e);
                        break;
                    case "TutorialsRewardsTrackProgress": // tutorial started elsewhere
                        KeepTrackOfYourProgressShowing?.Invoke(sender, e);
                        break;
                    case "TutorialsRewardsMyRewards": // tutorial started elsewhere
                        ReapTheRewardsShowing?.Invoke(sender, e);
                        break;
                }
            }
        }

        /// <summary>
        /// TutorialRewardsAvailableRewards has no departing case, so leaving that tip runs no
        /// handler.
        /// </summary>
        private void Rewards_Tips_Departing(object sender, EventArgs e)
        {
            if (sender is TutorialTip tooltip)
            {
                switch (tooltip.Name)
                {
                    case "TutorialsRewardsChallenges": // This case used when tutorial started on rewards page, back to Available Challenges view
                        DiscoverNewGamesDeparting?.Invoke(sender, e);
                        break;
                    case "TutorialsRewardsTrackProgress": // tutorial started elsewhere
                        KeepTrackOfYourProgressDeparting?.Invoke(sender, e);
                        break;
                    case "TutorialsRewardsMyRewards":
                        ReapTheRewardsDeparting?.Invoke(sender, e);
                        break;
                }
            }
        }

        /// <summary>
        /// Scale updates stop only when the view model runs the callback passed to TutorialExit.
        /// </summary>
        private void Tutorial_TutorialExited()
        {
            ViewModel.TutorialExit(() =>
            {
                TutorialScaleEvent.Instance.Unsubscribe(SendRewardsTutorialScale);
            });
        }
    }
}
