/*
 * Code-behind for the default friends list. On load it plays a first-contact animation once, and
 * it swallows double-clicks on its tree view.
 */
using IXVEVO.UnifiedLogin.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsListDefault.xaml
    /// </summary>
    public partial class FriendsListDefault : UserControl
    {

        public FriendsListDefault()
        {
            InitializeComponent();
        }

        private void FriendsListDefault_Loaded(object sender, RoutedEventArgs e)
        {
            FriendsFirstContactGif.SetValue(XamlAnimatedGif.AnimationBehavior.SourceUriProperty, new Uri(Application.Current.FindResource("FirstConnectionAnimation").ToString()));
            // RepeatBehavior(1) plays the GIF a single time, unlike the spinners in other views
            // that repeat forever.
            XamlAnimatedGif.AnimationBehavior.SetRepeatBehavior(FriendsFirstContactGif, new System.Windows.Media.Animation.RepeatBehavior(1));
        }

        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the second and later clicks handled during tunnelling keeps them from
            // reaching the tree view items, so a double-click cannot toggle an item's expansion.
            // The first click still passes through.
            if (e.ClickCount > 1)
            {
                e.Handled = true;
            }
        }
    }
}
