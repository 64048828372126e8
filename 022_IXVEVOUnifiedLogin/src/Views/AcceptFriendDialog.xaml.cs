/*
 * Scaled dialog that, once loaded, points both its accept and decline spinner images at the loader
 * GIF stored in application resources and loops them forever.
 */
using System;
using System.Windows;
using XamlAnimatedGif;

namespace IXVEVO.UnifiedLogin.Views
{
    public partial class AcceptFriendDialog : DPI.ScaledDialog
    {
        public AcceptFriendDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The resource is looked up at load time and converted to a string that is parsed as a
        /// Uri, so the resource must hold an absolute URI string; FindResource throws if the key is
        /// absent.
        /// </summary>
        void ScaledDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Set and configure animated GIF in View.
            AnimationBehavior.SetSourceUri(DeclineFriendSaveSpinnerImage, new Uri(Application.Current.FindResource("Unified_OCCLoaderGif").ToString()));
            AnimationBehavior.SetRepeatBehavior(DeclineFriendSaveSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
            AnimationBehavior.SetSourceUri(AcceptFriendSaveSpinnerImage, new Uri(Application.Current.FindResource("Unified_OCCLoaderGif").ToString()));
            AnimationBehavior.SetRepeatBehavior(AcceptFriendSaveSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
        }
    }
}
