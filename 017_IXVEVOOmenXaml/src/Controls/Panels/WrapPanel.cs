/*
 * Replaces the measuring step of the base WrapPanel and leaves arranging to the base class.
 * Children are measured one by one and packed into lines. A child that would push the running line
 * past the available length starts a new line. In the running sizes, X is the extent along the
 * line and Y is the thickness across it, so one loop handles both orientations, and the result is
 * swapped back to width and height at the end. ItemWidth and ItemHeight, when set, replace each
 * child's desired size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Xaml.Controls.Panels
{
    public class WrapPanel : System.Windows.Controls.WrapPanel
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var isVertical = Orientation == Orientation.Vertical;
            Size2D visualSize = default(Size2D), lineSize = default(Size2D);
            // The available length along the line comes from the constraint's height in vertical
            // mode and from its width in horizontal mode.
            Size2D childMeasuringBoundingBox = isVertical ? new Size2D(constraint.Height, constraint.Width) : new Size2D(constraint.Width, constraint.Height);
            double itemHeight = ItemHeight;
            double itemWidth = ItemWidth;
            bool hasFixedHeight = !double.IsNaN(itemHeight);
            bool hasFixedWidth = !double.IsNaN(itemWidth);
            Size childMeasuringSize = new Size(hasFixedWidth ? itemWidth : constraint.Width, hasFixedHeight ? itemHeight : constraint.Height);
            UIElementCollection uIElementCollection = InternalChildren;
            int i = 0;
            int num = uIElementCollection.Count;
            while (i < num)
            {
                UIElement uIElement = uIElementCollection[i];
                // Null entries are skipped and take no space.
                if (!(uIElement is null))
                {
                    uIElement.Measure(childMeasuringSize);
                    double itemBoxHeight, itemBoxWidth;
                    if (isVertical)
                    {
                        itemBoxHeight = hasFixedHeight ? itemHeight : uIElement.DesiredSize.Height;
                        itemBoxWidth = hasFixedWidth ? itemWidth : uIElement.DesiredSize.Width;
                    }
                    else
                    {
                        // In horizontal mode the values are swapped so that the box's X still
                        // holds the along-line extent.
                        itemBoxHeight = hasFixedWidth ? itemWidth : uIElement.DesiredSize.Width;
                        itemBoxWidth = hasFixedHeight ? itemHeight : uIElement.DesiredSize.Height;
                    }

                    Size2D itemBoxMeasuringBoundingBox = new Size2D(itemBoxHeight, itemBoxWidth);
                    double lineSizeWidth = lineSize.X + itemBoxMeasuringBoundingBox.X;
                    // Take a 100-wide horizontal panel with children 40, 40 and 40 wide and 10, 20
                    // and 15 tall. The first two fit (80 along, 20 thick). The third makes 120, so
                    // the first line is committed and the third starts a new line. A child longer
                    // than the whole line commits an empty zero-thickness line first and then sits
                    // alone on its own line.
                    if (lineSizeWidth > childMeasuringBoundingBox.X)
                    {
                        visualSize.Y += lineSize.Y;
                        visualSize.X = Math.Max(lineSize.X, visualSize.X);
                        lineSize = itemBoxMeasuringBoundingBox;
                    }
                    else
                    {
                        lineSize.Y = Math.Max(itemBoxMeasuringBoundingBox.Y, lineSize.Y);
                        lineSize.X += itemBoxMeasuringBoundingBox.X;
                    }
                }

                i++;
            }

            // The last line is never committed inside the loop, so it is added here. In the
            // example above, the result is 80 wide and 20 + 15 = 35 tall.
            visualSize.Y += lineSize.Y;
            visualSize.X = Math.Max(lineSize.X, visualSize.X);
            return isVertical ? new Size(visualSize.Y, visualSize.X) : new Size(visualSize.X, visualSize.Y);
        }
    }
}
