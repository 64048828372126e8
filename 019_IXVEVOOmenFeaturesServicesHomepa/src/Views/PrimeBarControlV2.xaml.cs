/*
 * Code-behind for the prime bar control: it fills the profile status, friends icon and login menu
 * slots with new views and forwards user and animation events to a PrimeBarControlViewModel. That
 * view model is read from DataContext when the DataContext changes, and the handlers below call
 * through it. Tutorial tips named with the info tip name also restyle the tutorial button grid,
 * using a gray highlight while the tip shows and the hover style once it departs. Tutorial scale
 * changes come in through the TutorialScaleEvent subscription made in the constructor.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views;

using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.ViewModels;
using System;
using System.Windows.Input;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.SDKs.OmenProfilesToolbar.Events;
using IXVEVO.Omen.Shared.UI.Tutorials;
using IXVEVO.UnifiedLogin.Views;
using ProfileStatus = IXVEVO.UnifiedLogin.Views.ProfileStatus;
using Prism.Events;
using IXVEVO.Omen.Core.UI.Common.Events;

/// <summary>
/// Interaction logic for PrimeBarControlV2.xaml
/// </summary>
public partial class PrimeBarControlV2 : UserControl
{
    /// <summary>
    /// Set in UserControl_DataContextChanged, and used by every handler that calls into the view
    /// model.
    /// </summary>
    private PrimeBarControlViewModel _vm;

    public PrimeBarControlV2()
    {
        InitializeComponent();

        UnifiedProfileStatus.Content = new ProfileStatus();
        UnifiedFriendsIcon.Content = new FriendsIcon();
        UnifiedLoginMenu.Content = new LoginMenu();
        this.LogInfo("PrimeBarControlV2 done");
        // Scale values published on the shared TutorialScaleEvent instance are passed to the
        // Tutorial element, or skipped while Tutorial is null.
        TutorialScaleEvent.Instance.Subscribe(SendHomePageTutorialScale);
    }

    private void SendHomePageTutorialScale(double scale)
    {
        Tutorial?.ChangeTutorialScale(scale);
    }


    private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
    {
        _vm.DismissProfileSavedMessage();
        // Leaving Handled false lets the mouse-down keep routing to other handlers after the
        // saved-profile message is dismissed.
        e.Handled = false;
    }

    private void StoryboardAnimationComplete(object sender, EventArgs e)
    {
        _vm.StoryboardAnimationCompleteExecute();
    }

    private void NewNotificationStoryboardAnimationComplete(object sender, EventArgs e)
    {
        _vm.NewNotificationStoryboardAnimationCompleteExecute();
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _vm = this.DataContext as PrimeBarControlViewModel;

        // A visible friends icon gives the notification grid a right margin of -37 instead of -85,
        // 48 units further in, and offsets the popup. The popup margin is not changed otherwise.
        if (_vm.UnifiedFriendsIconControlVisibility == Visibility.Visible)
        {
            NotificationDialogGrid.Margin = new Thickness(0, 45, -37, 0);
            NewNotificationsPopup.Margin = new Thickness(0, 45, 45, 0);
        }
        else
        {
            NotificationDialogGrid.Margin = new Thickness(0, 45, -85, 0);
        }
    }

    private void Disable_WelcomeAnimation(object sender, EventArgs e)
    {
        _vm.DisableWelcomeAnimation();
    }

    private void ProfileSelectedHandler(object sender, ProfileMetadataEventArgs e)
    {
        _vm.OnProfileChangedFromUi(e.ProfileMetadata);
    }

    private void CreateProfileHandler(object sender, EventArgs e)
    {
        _vm.CreateNewProfileCommand.Execute();
    }

    private void SendActiveProfileToToolbarHandler(object sender, EventArgs e)
    {

    }

    private void OpenProfileManagerHandler(object sender, EventArgs e)
    {
        _vm.GoToProfilesCommand.Execute();
    }

    /// <summary>
    /// The info tip takes the callback path, which toggles the highlight and also applies the gray
    /// style. Other tips only toggle the highlight.
    /// </summary>
    private void MenuTipShowing(object sender, EventArgs e)
    {
        var control = sender as TutorialTip;
        if (control != null)
        {
            if (control.Name == PrimeModuleStatics.TutorialInfoTipName)
            {
                TutorialCallbackTipShowing(sender, e);
                return;
            }

            _vm.ToggleMenuButtonHighlight(sender);
        }
    }

    private void TipDeparting(object sender, EventArgs e)
    {
        var control = sender as TutorialTip;
        // Only the info tip's departure restores the tutorial button style, and other tips are
        // ignored.
        if (control != null)
        {
            if (control.Name == PrimeModuleStatics.TutorialInfoTipName)
            {
                ExitTutorial(sender, e);
                return;
            }
        }
    }

    private void TutorialCallbackTipShowing(object sender, EventArgs e)
    {
        _vm.ToggleMenuButtonHighlight(sender);
        // The `as` cast yields null if the resource found under this key is not a Style.
        Style style = Application.Current.FindResource("PrimeBarHighlightGray") as Style;
        TutorialButtonGrid.Style = style;
    }

    private void ExitTutorial(object sender, EventArgs e)
    {
        Style style = Application.Current.FindResource("TitleBarHoverGridGray") as Style;
        TutorialButtonGrid.Style = style;
    }

    private void Tutorial_TutorialExited()
    {
        _vm.TutorialExit();
    }
}
