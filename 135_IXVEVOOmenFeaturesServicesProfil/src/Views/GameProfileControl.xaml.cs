/*
 * Code-behind for a game list with up and down arrow buttons: the buttons scroll the list one line
 * at a time, and each scroll change shows or hides the arrows depending on whether more content
 * lies in that direction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Views
{
    public partial class GameProfileControl : UserControl
    {
        public GameProfileControl()
        {
            InitializeComponent();
        }

        private void GameList_ScrollUp(object sender, RoutedEventArgs e)
        {
            GameListView.LineUp();
        }

        private void GameList_ScrollDown(object sender, RoutedEventArgs e)
        {
            GameListView.LineDown();
        }

        /// <summary>
        /// With ScrollableHeight 300, offset 0 hides the up arrow and shows the down arrow, and
        /// offset 300 shows only the up arrow.
        /// </summary>
        private void GameList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalOffset > 0)
            {
                UpArrowButton.Visibility = Visibility.Visible;
            }
            else
            {
                UpArrowButton.Visibility = Visibility.Collapsed;
            }
            // The offset reaches ScrollableHeight only at the bottom, so the down arrow shows
            // until then.
            if (e.VerticalOffset < GameListView.ScrollableHeight)
            {
                DownArrowButton.Visibility = Visibility.Visible;
            }
            else
            {
                DownArrowButton.Visibility = Visibility.Collapsed;
            }
        }

        private void GameListView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // clear keyboard focus when the mouse wheel is used over this control
            Keyboard.ClearFocus();
        }
    }
}
