/*
 * Code-behind for the friend search results. It starts a looping loading spinner when loaded and
 * blocks double-clicks on its tree view, like the default friends list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsListSearchResults.xaml
    /// </summary>
    public partial class FriendsListSearchResults : UserControl
    {
        public FriendsListSearchResults()
        {
            InitializeComponent();
        }
        private void FriendsListSearchResults_Loaded(object sender, RoutedEventArgs e)
        {
            // The source is a pack URI into this assembly. It is reassigned on every Loaded event,
            // which fires again whenever the control is re-added to the visual tree.
            this.LoadingSpinnerImage.SetValue(XamlAnimatedGif.AnimationBehavior.SourceUriProperty, new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/OCCloader.gif"));
            XamlAnimatedGif.AnimationBehavior.SetRepeatBehavior(this.LoadingSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
        }

        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A quick second click arrives with ClickCount 2, so it is marked handled before the
            // tree view sees it; single clicks still select normally.
            if (e.ClickCount > 1)
            {
                e.Handled = true;
            }
        }
    }
}
