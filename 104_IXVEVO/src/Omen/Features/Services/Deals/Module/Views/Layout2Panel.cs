/*
 * Lays out a category's tiles in 212 px rows: the first two rows hold five items, and every
 * further group of up to four items adds a row. The reported height is the first item's height
 * plus one sixth-item height for each extra row.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    /// <summary>
    ///  RowCount equal to  line count + 2, last line count can be 0-4
    /// </summary>
    public class Layout2Panel : CategoryLayoutPanel
    {
        protected override Size MeasureOverride(Size constraint)
        {
            UpdateRows();
            return base.MeasureOverride(constraint);
        }
        /// <summary>
        /// For example, 5 children give 2 rows, 6 children give 2 + ceil(1/4) = 3 rows, and 13 give
        /// 2 + ceil(8/4) = 4 rows. With no children the existing rows are left unchanged.
        /// </summary>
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
        /// For example, with 4 rows, a first item of 424 px and a sixth item of 212 px, the height
        /// is 424 + 2 × 212 = 848. The width is always the arranged width.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var defaultSize = base.ArrangeOverride(arrangeSize);
            if (this.Children.Count > 0)
            {
                var standandSize = this.Children[0].DesiredSize;
                double height = standandSize.Height;// firest item height

                if (RowDefinitions.Count > 2 &&
                    this.Children.Count > 5)
                {
                    height += (RowDefinitions.Count - 2) * this.Children[5].DesiredSize.Height; // row 5 item height
                }
                return new Size(arrangeSize.Width,
                                height);
            }

            return defaultSize;
        }
    }
}
