/*
 * Places each DealsContentItem's container in a grid cell. It binds Grid.Column, Row, ColumnSpan
 * and RowSpan to the X, Y, Width and Height of the item's DealsItemPosition. Items of other types
 * keep their default placement.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    /// <summary>
    /// In order to custom layout, it uses a grid element to save the xy coordinate.
    /// </summary>
    public class LayoutItemsControl : ItemsControl
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (item is DealsContentItem dealsContentItem)
            {
                if (element is FrameworkElement frameworkElement)
                {
                    var position = dealsContentItem.DealsItemPosition;
                    frameworkElement.SetBinding(Grid.ColumnProperty, new Binding("X") { Source = position });
                    frameworkElement.SetBinding(Grid.RowProperty, new Binding("Y") { Source = position });

                    // The spans come from Width and Height, so an item with Width 2 occupies two
                    // columns starting at X.
                    frameworkElement.SetBinding(Grid.ColumnSpanProperty, new Binding("Width") { Source = position });
                    frameworkElement.SetBinding(Grid.RowSpanProperty, new Binding("Height") { Source = position });
                }
            }
            base.PrepareContainerForItemOverride(element, item);
        }
    }
}
