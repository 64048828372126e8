/*
 * Each generated ContentPresenter container gets its Grid.Row, Grid.Column, Grid.RowSpan and
 * Grid.ColumnSpan bound to the same-named properties of its item, so a Grid items panel can place
 * and span every item from its own data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Controls
{
    internal class GridItemsControl : ItemsControl
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Only ContentPresenter containers for non-null items get bindings. The item is set as
            // Source, not taken from DataContext, so paths resolve on the item itself. A missing
            // property leaves the default cell, row 0 and column 0.
            if (element is ContentPresenter presenter && !ReferenceEquals(item, null))
            {
                BindingOperations.SetBinding(presenter, Grid.RowProperty, new Binding
                {
                    Source = item,
                    Path = new PropertyPath("Row")
                });

                BindingOperations.SetBinding(presenter, Grid.ColumnProperty, new Binding
                {
                    Source = item,
                    Path = new PropertyPath("Column")
                });

                BindingOperations.SetBinding(presenter, Grid.RowSpanProperty, new Binding
                {
                    Source = item,
                    Path = new PropertyPath("RowSpan")
                });

                BindingOperations.SetBinding(presenter, Grid.ColumnSpanProperty, new Binding
                {
                    Source = item,
                    Path = new PropertyPath("ColumnSpan")
                });
            }
        }
    }
}
