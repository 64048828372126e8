/*
 * Helpers that decide how much of an element shows inside its container, plus a scroller that
 * pages an ItemsControl inside a ScrollViewer one item at a time. HorizontalElementScroller keeps
 * its own item index alongside the viewer's offset. Each ScrollLeft or ScrollRight moves the
 * offset by the width of the current item's container and then shifts the index by one, clamped to
 * the item range. ScrollRight uses IsElementClipped on the last item to decide whether to jump
 * straight to the right end.
 */
using IXVEVO.Omen.Core.Common.DPI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public static class ScrollUtility
    {
        /// <summary>
        /// With custom false the scale is the main window's horizontal DPI factor. With true it is
        /// WindowScale, which requires the main window to be an OmenDpiAwareWindow; otherwise the
        /// cast yields null and the property access throws.
        /// </summary>
        public static double GetScale(bool custom = false)
        {
            if (custom is false)
            {
                return VisualTreeHelper.GetDpi(Application.Current.MainWindow).DpiScaleX;
            }
            var mainWindow = Application.Current.MainWindow as OmenDpiAwareWindow;
            return mainWindow.WindowScale;
        }

        /// <summary>
        /// Checks only against the direct visual parent: the element's render bounds are mapped
        /// into the parent's coordinates and tested for overlap with the parent's actual size. An
        /// element whose parent is not a FrameworkElement throws ArgumentNullException.
        /// </summary>
        public static bool IsElementVisible(this UIElement element)
        {
            if (!element.IsVisible)
                return false;

            FrameworkElement container = VisualTreeHelper.GetParent(element) as FrameworkElement;
            if (container == null) throw new ArgumentNullException(nameof(container));

            Rect bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, element.RenderSize.Width, element.RenderSize.Height));
            Rect rect = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

            return rect.IntersectsWith(bounds);
        }
        public static bool IsElementClipped(UIElement element, UIElement container, out double visibleWidth, out double originalWidth)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (!element.IsVisible)
            {
                visibleWidth = 0;
                originalWidth = 0;
                return false;
            }

            // Both X positions are divided by the window scale before being compared with
            // RenderSize widths, and only the right edge is tested. Example: at scale 1.5 an
            // element at 300 becomes 200, and with width 120 its right edge is 320. A container at
            // 0 with width 300 ends at 300, so 20 is cut off, visibleWidth is 100 and the method
            // returns true.
            double dpiRation = GetScale(true);

            // Get the positions of the element and the container relative to the main window
            var elementNodePosition = element.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0)).X;
            var containerNodePosition = container.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0)).X;

            double transformedX = elementNodePosition / dpiRation;
            double containerLeftPos = containerNodePosition  /dpiRation;

            // I need the position of the right edge of the node
            double nodeRightPos = transformedX + element.RenderSize.Width;
            double containerRightPos = containerLeftPos + container.RenderSize.Width;

            if (nodeRightPos > containerRightPos)
            {
                visibleWidth = (element.RenderSize.Width - (nodeRightPos - containerRightPos));
                originalWidth = element.RenderSize.Width;
                return true;
            }
            else
            {
                visibleWidth = element.RenderSize.Width;
                originalWidth = element.RenderSize.Width;
                return false;
            }
        }
    }
    public class HorizontalElementScroller
    {
        private ScrollViewer _scrollViewer;
        private ItemsControl _itemsControl;
        /// <summary>
        /// Index of the item treated as the leftmost one; only UpdateIndex changes it, so scrolling
        /// the viewer directly does not move it.
        /// </summary>
        private int _currentIndex;
        private int _itemCount;

        public int CurrentIndex { get { return _currentIndex; } }

        public HorizontalElementScroller(ScrollViewer scrollViewer, ItemsControl itemsControl)
        {
            _scrollViewer = scrollViewer;
            _itemsControl = itemsControl;
        }

        private double GetItemWidth(bool increment)
        {
            // Returns the width of the container at the current index; if that container has not
            // been generated, the cast yields null and ActualWidth throws.
            FrameworkElement frameworkElement = _itemsControl.ItemContainerGenerator.ContainerFromIndex(_currentIndex) as FrameworkElement;
            return frameworkElement.ActualWidth;
        }

        private void GetItemCount()
        {
            _itemCount = _itemsControl.Items.Count;
        }

        private void UpdateIndex(bool increment)
        {
            if (increment)
            {
                _currentIndex++;
            }
            else
            {
                _currentIndex--;
            }

            // Make sure index is valid
            // With no items the upper clamp gives -1, which the lower clamp then raises to 0.
            if (_currentIndex >= _itemCount) _currentIndex = _itemCount - 1;
            if (_currentIndex < 0) _currentIndex = 0;
        }

        public void ScrollLeft()
        {
            // The width is read before the index moves, so the offset shrinks by the current
            // item's width; at index 0 the viewer snaps to its left end instead.
            double itemWidth = GetItemWidth(false);
            double currentOffset = _scrollViewer.ContentHorizontalOffset;

            // Check for at start
            if (_currentIndex <= 0)
            {
                _scrollViewer.ScrollToLeftEnd();
            }
            else
            {

                _scrollViewer.ScrollToHorizontalOffset(currentOffset - itemWidth);
            }

            UpdateIndex(false);
        }

        public void ScrollRight()
        {
            GetItemCount();
            double itemWidth = GetItemWidth(true);
            double currentOffset = _scrollViewer.ContentHorizontalOffset;

            // See if last item is clipped
            double visibleWidth;
            double originalWith;
            // Needs at least one item, since the last item is read at index count minus one, and
            // its container must be realised because IsElementClipped throws on null.
            var lastItem = _itemsControl.ItemContainerGenerator.ContainerFromItem(_itemsControl.Items[_itemCount - 1]) as UIElement;
            bool lastItemClipped = ScrollUtility.IsElementClipped(lastItem, _scrollViewer, out visibleWidth, out originalWith);
            
             _scrollViewer.ScrollToHorizontalOffset(currentOffset + itemWidth);

            // Check for at end
            if (!lastItemClipped)
                _scrollViewer.ScrollToRightEnd();

            UpdateIndex(true);
        }
    }
}
