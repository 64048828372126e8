/*
 * Code-behind for an onboarding ScaledDialog that, once its progress control loads, starts an
 * animated GIF spinner taken from an application resource and loops it endlessly.
 */
using IXVEVO.UnifiedLogin;
using IXVEVO.UnifiedLogin.DPI;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.ViewModels;
using Prism.Events;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using XamlAnimatedGif;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for OnboardingDialog.xaml
    /// </summary>
    public partial class OnboardingDialog : ScaledDialog
    {
        #region Constructor
        public OnboardingDialog()
        {
            InitializeComponent();
        }
        #endregion


        private void ProgressModalUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // FindResource throws if the key Unified_OCCLoaderGif is missing, and the Uri
            // constructor throws if the resource's string form is not an absolute URI.
            AnimationBehavior.SetSourceUri(this.SaveSpinnerImage, new Uri(System.Windows.Application.Current.FindResource("Unified_OCCLoaderGif").ToString()));
            // A Forever repeat keeps the spinner looping for as long as the image is shown.
            AnimationBehavior.SetRepeatBehavior(this.SaveSpinnerImage, RepeatBehavior.Forever);

        }

        private void ScaledDialog_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
