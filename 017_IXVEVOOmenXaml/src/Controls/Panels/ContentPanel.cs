/*
 * Lays all children over one another rather than in a row. Each child is measured with the panel's
 * full constraint and then arranged into the panel's whole rectangle. The panel asks for the
 * widest child width and the tallest child height.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Xaml.Controls.Panels;

public class ContentPanel : StackPanel
{
    protected override Size ArrangeOverride(Size arrangeSize)
    {
        foreach (UIElement element in InternalChildren)
        {
            element?.Arrange(new Rect(arrangeSize));
        }

        return arrangeSize;
    }

    protected override Size MeasureOverride(Size constraintSize)
    {
        var size = new Size();

        foreach (UIElement element in InternalChildren)
        {
            if (element is null)
            {
                continue;
            }

            element.Measure(constraintSize);

            // Width and height are maximized separately, so children of 100×20 and 40×60 give a
            // desired size of 100×60.
            size.Width = Math.Max(size.Width, element.DesiredSize.Width);
            size.Height = Math.Max(size.Height, element.DesiredSize.Height);
        }

        return size;
    }
}
