/*
 * Code-behind for the gallery search box. A left click opens the recent-search popup and reloads
 * its history, and a right click closes it. The popup also closes on loss of focus away from it, a
 * move of the main window, or the view model's hide event. Enter on non-blank text runs the view
 * model's query and shows the text it returns.
 */
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Search;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Search
{
    /// <summary>
    /// SearchBarView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchBarView : UserControl
    {
        private SearchBarViewModel vm;

        public SearchBarView()
        {
            this.InitializeComponent();
            vm = this.DataContext as SearchBarViewModel;
            vm.HideSearchHistoryPanelEvent += Vm_HideSearchHistoryPanelExecutedEvent;
            // A Popup does not follow its owner window, so closing it on a move keeps it from
            // floating at the old screen position.
            Application.Current.MainWindow.LocationChanged += MainWindow_LocationChanged;
            // Passing true runs the handler even when the text box has already marked the
            // mouse-down as handled, so a click inside the box still reaches it.
            SearchBox.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(TextInputContent_MouseDown), true);
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            RecentSearchPanel.IsOpen = false;
            Keyboard.ClearFocus();
        }

        private void Vm_HideSearchHistoryPanelExecutedEvent(object sender, EventArgs e)
        {
            RecentSearchPanel.IsOpen = false;
            Keyboard.ClearFocus();
        }

        private void TextInputContent_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            // Text of only whitespace trims to empty and is ignored, as is every other key.
            if (e.Key == Key.Return && (textbox.Text.Trim() != string.Empty))
            {
                // The box shows whatever ExecuteQuery returns, which need not match what was
                // typed.
                textbox.Text = vm.ExecuteQuery(textbox.Text);
                Keyboard.ClearFocus();
            }
            else
            {
                return;
            }
        }
        private void TextInputContent_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Keeping the popup open while the pointer is over it lets a click on a history entry
            // land before focus loss closes it.
            if (RecentSearchPanel.IsMouseOver == false)
            {
                RecentSearchPanel.IsOpen = false;
            }
        }

        private void TextInputContent_MouseDown(object sender, MouseButtonEventArgs e)
        {

            if (e.ChangedButton == MouseButton.Left)
            {
                RecentSearchPanel.IsOpen = true;
                var vm =this.DataContext as SearchBarViewModel;
                vm?.GalleryQueryStore.LoadSearchHistoryCollection();

            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                RecentSearchPanel.IsOpen = false;
            }
        }

    }
}
