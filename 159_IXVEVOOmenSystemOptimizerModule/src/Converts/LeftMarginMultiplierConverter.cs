/*
 * Indents tree view rows by depth. The converter takes the bound TreeViewItem, asks the extension
 * how many TreeViewItem ancestors it has, and returns a left margin of Length times that depth.
 * Depth comes from walking the visual tree upward, past elements that are not items, until a
 * TreeView or the top is reached.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace IXVEVO.Omen.SystemOptimizerModule.Converts
{
    public class LeftMarginMultiplierConverter : IValueConverter
    {

        public double Length { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            var item = value as TreeViewItem;

            // Any value that is not a TreeViewItem, including null, gets a zero margin.
            if (item == null)
            {
                return new Thickness(0);
            }

            // Example: Length 19 and an item nested under two parent items gives a left margin of
            // 38.
            return new Thickness(Length * item.GetDepth(), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            // The loop body always returns, so it acts as an if: depth is one more than the
            // parent's depth, found recursively, and an item directly under the TreeView gets 0.
            while ((parent = GetParent(item)) != null)
            {
                return GetDepth(parent) + 1;
            }
            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            var parent = VisualTreeHelper.GetParent(item);

            // Skips intermediate visual elements such as panels and presenters; stopping at the
            // TreeView makes the as-cast below yield null, which ends the depth count.
            while (parent != null && !(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }
}
