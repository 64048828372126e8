/*
 * Code-behind for a modal that, once loaded, starts its spinner image looping forever. The GIF's
 * location is read from an application resource.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for DeleteAccounTransitionModal.xaml
    /// </summary>
    public partial class DeleteAccounTransitionModal
    {
        public DeleteAccounTransitionModal()
        {
            InitializeComponent();
        }

        private void ScaledDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The resource is turned into a string and parsed as a URI. FindResource throws if the
            // key is missing, and the Uri constructor throws if the text is not an absolute URI.
            DeleteAcctTransationModalSpinnerImage.SetValue(XamlAnimatedGif.AnimationBehavior.SourceUriProperty, new Uri(Application.Current.FindResource("Unified_OCCLoaderGif").ToString()));
            XamlAnimatedGif.AnimationBehavior.SetRepeatBehavior(DeleteAcctTransationModalSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
        }
    }
}
