/*
 * Behavior that stops a ScrollViewer from consuming mouse-wheel input. Each unhandled preview
 * wheel event is marked handled and re-raised as a MouseWheel event on the viewer's logical
 * parent, so an outer container can scroll instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace IXVEVO.Omen.Core.UI.Common.Behaviors
{
    public class RaiseMouseWheelEvents : Behavior<ScrollViewer>
    {
        private ScrollViewer _scrollViewer = null;

        protected override void OnAttached()
        {
            base.OnAttached();

            this._scrollViewer = base.AssociatedObject;
            this._scrollViewer.PreviewMouseWheel += _scrollViewer_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Guards against detaching when no attach has set the field.
            if (this._scrollViewer != null)
            {
                this._scrollViewer.PreviewMouseWheel -= _scrollViewer_PreviewMouseWheel;
            }
        }

        private void _scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Pass event up to parent
            if (sender is ScrollViewer && !(e.Handled))
            {
                // Marking the original event handled stops this viewer from scrolling itself. The
                // copy keeps the original device, timestamp and delta.
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sender;
                // If the logical parent is null or not a UIElement, nothing is raised and the
                // wheel input is swallowed.
                var parent = ((Control)sender).Parent as UIElement;
                parent?.RaiseEvent(eventArg);
            }
        }
    }
}
