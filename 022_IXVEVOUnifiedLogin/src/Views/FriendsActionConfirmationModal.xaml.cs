/*
 * Code-behind for a confirmation modal that starts a spinner GIF looping forever once the control
 * has loaded.
 */
using System;
using System.Windows;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    ///     Interaction logic for FriendsActionConfirmationModal.xaml
    /// </summary>
    public partial class FriendsActionConfirmationModal
    {
        public FriendsActionConfirmationModal()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The source is a pack URI into this application's assembly, so renaming the assembly
            // or moving the image breaks the spinner.
            this.FriendsActionConfirmationModalSpinnerImage.SetValue(XamlAnimatedGif.AnimationBehavior.SourceUriProperty, new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/OCCloader.gif"));
            XamlAnimatedGif.AnimationBehavior.SetRepeatBehavior(this.FriendsActionConfirmationModalSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
        }
    }
}
