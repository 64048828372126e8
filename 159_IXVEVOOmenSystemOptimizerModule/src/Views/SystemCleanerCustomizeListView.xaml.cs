/*
 * Passes mouse-wheel scrolling on to the parent element and stops double clicks on a tree view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// SystemCleanerCustomizeListView.xaml 的互動邏輯
    /// </summary>
    public partial class SystemCleanerCustomizeListView : UserControl
    {
        public SystemCleanerCustomizeListView()
        {
            InitializeComponent();
        }

        private void HandlePreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the preview handled stops the inner control scrolling; a fresh
                // MouseWheel event raised on the parent lets an outer scroll area move instead.
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }

        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Two or more clicks are marked handled, so the tree view does not act on a double
            // click.
            if (e.ClickCount > 1)
            {
                e.Handled = true;
            }
        }
    }
}
