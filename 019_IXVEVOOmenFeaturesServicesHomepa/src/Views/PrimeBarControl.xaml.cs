/*
 * Code-behind for the title bar control. It forwards UI events to a view model taken from its XAML
 * DataContext. The constructor places the profile status and login menu views into their content
 * hosts. It also subscribes to a tutorial-scale event so the embedded tutorial resizes with the
 * home page. Tutorial tip callbacks tell the info tip apart from the menu tips: the info tip also
 * switches the tutorial button's style on and off, while other tips only toggle their menu button
 * highlight.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.ViewModels;
using IXVEVO.Omen.SDKs.OmenProfilesToolbar.Events;
using IXVEVO.Omen.Shared.UI.Tutorials;
using IXVEVO.UnifiedLogin.Views;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views
{
    public partial class PrimeBarControl : UserControl
    {
        /// <summary>
        /// Null if the DataContext is not a PrimeBarControlViewModel when the constructor runs.
        /// Every handler below dereferences it.
        /// </summary>
        private PrimeBarControlViewModel ViewModel { get; }

        public PrimeBarControl()
        {
            InitializeComponent();

            // The DataContext must already be set by InitializeComponent for this cast to find the
            // view model.
            ViewModel = DataContext as PrimeBarControlViewModel;

            UnifiedProfileStatus.Content = new ProfileStatus();
            UnifiedLoginMenu.Content = new LoginMenu();

            this.LogInfo("PrimeBarControl done");
            // The subscription is made once per control instance, in the constructor.
            OmenPubSubEventBase<TutorialScaleEvent, double>.Instance.Subscribe(SendHomePageTutorialScale);
        }

        private void StoryboardAnimationComplete(object sender, EventArgs e)
        {
            ViewModel.StoryboardAnimationCompleteExecute();
        }

        private void ProfileSelectedHandler(object sender, ProfileMetadataEventArgs e)
        {
            ViewModel.OnProfileChangedFromUi(e.ProfileMetadata);
        }

        private void CreateProfileHandler(object sender, EventArgs e)
        {
            ViewModel.CreateNewProfileCommand.Execute();
        }

        private void OpenProfileManagerHandler(object sender, EventArgs e)
        {
            ViewModel.GoToProfilesCommand.Execute();
        }

        private void Disable_WelcomeAnimation(object sender, EventArgs e)
        {
            ViewModel.DisableWelcomeAnimation();
        }
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.DismissProfileSavedMessage();
            // Leaving Handled false lets parent elements still receive the mouse press after the
            // saved message is dismissed.
            e.Handled = false; // let the message propagate
        }

        private void SendHomePageTutorialScale(double scale)
        {
            // The null-conditional skips scaling when no Tutorial element is present.
            Tutorial?.ChangeTutorialScale(scale);
        }


        /// <summary>
        /// Toggle the highlight on and off for each menu button tutorial
        /// </summary>
        /// <param name="sender"></param>
        private void MenuTipShowing(object sender, EventArgs e)
        {
            if (sender is IXVEVO.Omen.Shared.UI.Tutorials.TutorialTip tip)
            {
                // The info tip both highlights its button and restyles the tutorial button grid.
                // Every other tip only toggles its own highlight.
                if (tip.Name == PrimeModuleStatics.TutorialInfoTipName)
                {
                    TutorialCallbackTipShowing(sender, e);
                }
                else
                {
                    ViewModel.ToggleMenuButtonHighlight(sender);
                }
            }
        }

        /// <summary>
        /// Removes the tutorial button highlight that was set by MenuTipShowing()
        /// </summary>
        private void TipDeparting(object sender, EventArgs e)
        {
            if (sender is IXVEVO.Omen.Shared.UI.Tutorials.TutorialTip tip)
            {
                // Only the info tip is handled on departure, and only the button grid style is
                // restored.
                if (tip.Name == PrimeModuleStatics.TutorialInfoTipName)
                {
                    ExitTutorial(sender, e);
                }
            }
        }

        private void Tutorial_TutorialExited()
        {
            ViewModel.TutorialExit();
        }

        /// <summary>
        /// Set the background of init tutorial button to the highlight style to show that menu is in tutorial mode
        /// </summary>
        /// <param name="sender"></param>
        private void TutorialCallbackTipShowing(object sender, EventArgs e)
        {
            ViewModel.ToggleMenuButtonHighlight(sender);
            // FindResource throws if the key is missing. The "as" cast yields a null style if the
            // resource is not a Style.
            TutorialButtonGrid.Style = System.Windows.Application.Current.FindResource("PrimeBarHighlightGray") as System.Windows.Style; // Change background color of the Tutorial Button icon
        }

        /// <summary>
        /// Set the background of init tutorial button back to default after user exits tutorial
        /// </summary>
        /// <param name="sender"></param>
        private void ExitTutorial(object sender, EventArgs e)
        {   
            // Restores the default hover style that TutorialCallbackTipShowing replaced.
            TutorialButtonGrid.Style = System.Windows.Application.Current.FindResource("TitleBarHoverGridGray") as System.Windows.Style;
        }

        private void ProfilesToolbar_RequestActiveProfileAfterLogin(object sender, EventArgs e)
        {
        }
    }
}
