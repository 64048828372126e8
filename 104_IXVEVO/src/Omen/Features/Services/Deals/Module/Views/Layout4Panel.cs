/*
 * Builds the same row count as Layout2Panel: 212 px rows, two for the first five items, plus one
 * for each further group of up to four. It sizes itself differently, counting the first item's
 * height twice once there is more than one child. It then adds one sixth-item height per extra
 * row, and returns that same size from both measure and arrange.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    /// <summary>
    ///  RowCount equal to  line count + 2, last line count can be 0-4
    /// </summary>
    public class Layout4Panel : CategoryLayoutPanel
    {
        protected override Size MeasureOverride(Size constraint)
        {
            UpdateRows();
            var defaultSize = base.MeasureOverride(constraint);
            return MeasureItems(defaultSize);
        }
        private void UpdateRows()
        {

            var count = this.Children.Count;
            if (count == 0)
            {
                return;
            }
            int rows = 2;
            if (count > 5)
            {
                var itemCount = count - 5; // 1 top item + 4 bottom item
                rows += (int)System.Math.Ceiling((double)itemCount / 4);
            }

            RowDefinitions.Clear();
            for (int i = 0; i < rows; i++)
            {
                RowDefinitions.Add(new RowDefinition() { Height = new GridLength(212, GridUnitType.Pixel) });
            }
        }
        /// <summary>
        /// For example, 13 children give 4 rows; with a 212 px first item and a 212 px sixth item,
        /// the height is 212 × 2 + 2 × 212 = 848. A single child counts once. With no children, the
        /// base size is returned.
        /// </summary>
        private Size MeasureItems(Size defaultSize)
        {
            if (this.Children.Count > 0)
            {
                var standandSize = this.Children[0].DesiredSize;
                double height = standandSize.Height;// firest item height
                if (this.Children.Count > 1)
                {
                    height = height * 2;
                }

                if (RowDefinitions.Count > 2 &&
                    this.Children.Count > 5)
                {
                    height += (RowDefinitions.Count - 2) * this.Children[5].DesiredSize.Height; // row 5 item height
                }
                return new Size(defaultSize.Width,
                                height);
            }

            return defaultSize;
        }
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var defaultSize = base.ArrangeOverride(arrangeSize);
            return MeasureItems(defaultSize);
        }
    }
}
