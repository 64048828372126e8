/*
 * Code-behind for a games view with group, filter and cloud search popups. On load each popup is
 * positioned against this control through CommonUIHelpers.PopupMove, and the cloud search results
 * popup is opened; unloading closes it. Hovering the filter or group border swaps its count label
 * for a close mark, and leaving swaps them back. PopupOpening records the group and filter menu
 * offsets and PopupClosing writes them back, so any shift of a menu while it is open is undone
 * when it closes.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Extension;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.ViewModels;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for MyGamesV3.xaml
    /// </summary>
    public partial class MyGamesV3 : UserControl
    {
        /// <summary>
        /// Offsets of GroupMenuPopup saved as it opens; the filter pair below does the same for
        /// FilterMenuPopup.
        /// </summary>
        private double _origin_HorizontalOffset;
        private double _origin_VerticalOffset;
        private double _filter_origin_HorizontalOffset;
        private double _filter_origin_VerticalOffset;
        public MyGamesV3()
        {
            InitializeComponent();
            Loaded += UserControl_Loaded;
            Unloaded += UserControl_Unloaded;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CommonUIHelpers.PopupMove(GroupMenuPopup, this);
            CommonUIHelpers.PopupMove(FilterMenuPopup, this);
            CommonUIHelpers.PopupMove(CloudSearchResults, this);
            // Opened on every load and closed on unload, so the results popup is open only while
            // the view is loaded.
            CloudSearchResults.IsOpen = true;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            CloudSearchResults.IsOpen = false;
        }

        /// <summary>
        /// Leaving shows the count again and hides the close mark; entering does the reverse.
        /// </summary>
        private void FilterBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            FilterCount.Visibility = Visibility.Visible;
            FilterXtoClose.Visibility = Visibility.Collapsed;
        }

        private void FilterBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            FilterCount.Visibility = Visibility.Collapsed;
            FilterXtoClose.Visibility = Visibility.Visible;
        }

        private void GroupBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            GroupCount.Visibility = Visibility.Visible;
            GroupXtoClose.Visibility = Visibility.Collapsed;
        }

        private void GroupBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            GroupCount.Visibility = Visibility.Collapsed;
            GroupXtoClose.Visibility = Visibility.Visible;
        }

        private void PopupOpening(object sender, System.EventArgs e)
        {
            // The sender is matched to a menu by Name through two separate checks; a popup whose
            // name matches neither menu is ignored.
            var name = (sender as ChildPopup).Name;
            if (name.Equals(GroupMenuPopup.Name))
            {
                _origin_HorizontalOffset = GroupMenuPopup.HorizontalOffset;
                _origin_VerticalOffset = GroupMenuPopup.VerticalOffset;
            }
            if (name.Equals(FilterMenuPopup.Name))
            {
                _filter_origin_HorizontalOffset = FilterMenuPopup.HorizontalOffset;
                _filter_origin_VerticalOffset = FilterMenuPopup.VerticalOffset;
            }
        }

        private void PopupClosing(object sender, System.EventArgs e)
        {
            var name = (sender as ChildPopup).Name;
            if (name.Equals(GroupMenuPopup.Name))
            {
                // Restores the offsets captured in PopupOpening; if no opening was recorded first,
                // the fields still hold 0 and the menu moves to zero offset.
                GroupMenuPopup.HorizontalOffset = _origin_HorizontalOffset;
                GroupMenuPopup.VerticalOffset = _origin_VerticalOffset;
            }
            if (name.Equals(FilterMenuPopup.Name))
            {
                FilterMenuPopup.HorizontalOffset = _filter_origin_HorizontalOffset;
                FilterMenuPopup.VerticalOffset = _filter_origin_VerticalOffset;
            }
        }
    }
}
