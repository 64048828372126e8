/*
 * A Grid that always starts with four equal-width columns, so children placed by column index
 * share the width evenly.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    public class CategoryLayoutPanel : Grid
    {
        public const int COLUMNCOUNT = 4;
        public CategoryLayoutPanel()
        {

            for (int i = 0; i < COLUMNCOUNT; i++)
            {
                // Each column gets one star, so a panel 1000 pixels wide gives 250 to each column.
                ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }
        }
    }
}
