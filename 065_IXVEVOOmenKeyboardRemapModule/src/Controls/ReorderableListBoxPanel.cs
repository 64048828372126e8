/*
 * A WPF panel that stacks its children top to bottom and supports drag reordering. The child at
 * DraggedIndex is centered on DraggedY, and a gap the height of that child opens before DropIndex.
 * Setting any of the three properties re-runs arrangement.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Controls
{
    public class ReorderableListBoxPanel : Panel
    {
        private int _dropIndex = -1;
        private int _draggedIndex = -1;
        private double _draggedY;

        public int DropIndex { get { return _dropIndex; } set { _dropIndex = value; InvalidateArrange(); } }
        public int DraggedIndex { get { return _draggedIndex; } set { _draggedIndex = value; InvalidateArrange(); } }
        public double DraggedY { get { return _draggedY; } set { _draggedY = value; InvalidateArrange(); } }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Children are measured only when a dimension is unbounded; with a bounded size the
            // panel claims all of it.
            if (double.IsInfinity(availableSize.Width) || double.IsInfinity(availableSize.Height) == true)
            {
                Size size = new Size(double.PositiveInfinity, double.PositiveInfinity);
                Size totalSize = new Size();
                foreach (UIElement child in this.Children)
                {
                    child.Measure(size);
                    totalSize.Height += child.DesiredSize.Height;
                    totalSize.Width = Math.Max(child.DesiredSize.Width, totalSize.Width);
                }
                return totalSize;
            }
            else
            {
                return availableSize;
            }
        }
        protected override Size ArrangeOverride(Size finalSize)
        {
            double y = 0;
            int i = 0;
            foreach (UIElement child in this.Children)
            {
                // For example, with three children 20 high, DraggedIndex 0, DropIndex 2 and
                // DraggedY 50, child 0 goes at 40 and y stays 0, child 1 goes at 0, and child 2
                // goes at 40 after the gap. DropIndex should match a child only while DraggedIndex
                // is valid.
                if (i == this.DropIndex) y += this.Children[this.DraggedIndex].DesiredSize.Height;
                child.Arrange(new Rect(0, i == _draggedIndex ? this.DraggedY - child.DesiredSize.Height / 2 : y, child.DesiredSize.Width, child.DesiredSize.Height));
                if (i != this.DraggedIndex) y += child.DesiredSize.Height;
                i++;
            }

            return finalSize;
        }
    }
}
