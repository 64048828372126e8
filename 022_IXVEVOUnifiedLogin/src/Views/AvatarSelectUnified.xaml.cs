/*
 * Code-behind for the avatar picker view. It keeps a typed reference to its view model as the
 * DataContext changes, scrolls the avatar list by the mouse wheel delta, and selects an item when
 * it gains focus.
 */
using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.UnifiedLogin.Views
{
    public partial class AvatarSelectUnified : System.Windows.Controls.UserControl
    {
        AvatarSelectUnifiedViewModel _vm;
        public AvatarSelectUnified()
        {
            InitializeComponent();
            this.DataContext = _vm;
        }
        private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The as-cast leaves _vm null when the DataContext is any other type.
            _vm = this.DataContext as AvatarSelectUnifiedViewModel;
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scr = AvatarScroll;
            // Subtracting the delta makes wheel-up scroll up; a delta of +120 at offset 300 moves
            // the view to 180.
            scr.ScrollToVerticalOffset(scr.VerticalOffset - e.Delta);
        }

        private void OnListBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting an item when it receives focus means tabbing through the list also changes
            // the selection.
            if (e.OriginalSource is ListBoxItem item)
            {
                item.IsSelected = true;
            }
        }
    }
}
