/*
 * Draws a styled text label as an adorner over another element, and the single TextBlock is its
 * only visual child. The label text and style are fixed when the adorner is built, and layout
 * gives the label the adorner's whole area.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace OmenFeedback.Utilities
{
    public class AdornerTextBlock : Adorner
    {
        private readonly TextBlock adornerTextBlock;

        public AdornerTextBlock(UIElement adornedElement, string label, Style labelStyle) : base(adornedElement)
        {
            adornerTextBlock = new TextBlock
            {
                Style = labelStyle,
                Text = label
            };
        }

        /// <summary>
        /// Measures the label so it has a desired size, then claims all of the available space
        /// rather than the label's own size.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            adornerTextBlock.Measure(constraint);
            return constraint;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The label is stretched over the full area that the adorner layer gives, so where the
            // text sits depends on its style.
            adornerTextBlock.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return adornerTextBlock;
        }

        protected override int VisualChildrenCount => 1;
    }
}
