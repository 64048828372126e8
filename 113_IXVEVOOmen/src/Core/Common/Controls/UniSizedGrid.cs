/*
 * Grid that builds its own row and column definitions from four attached integer properties:
 * RowCount and ColumnCount rebuild the definitions, while RowHeight and ColumnWidth set their size
 * in pixels. When the count callbacks rebuild, they read the current size property. The size
 * callbacks resize whatever definitions already exist, so either order of setting gives sized
 * definitions. All four properties default to -1, and every callback ignores negative values,
 * leaving the grid's definitions as they are.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.Common.Controls
{
    public class UniSizedGrid : Grid
    {
        #region RowCountProperty

        /// <summary>
        /// Registered as attached, so the change callback receives any DependencyObject; the
        /// callback expects that target to be a Grid and casts it directly.
        /// </summary>
        public static readonly DependencyProperty RowCountProperty =
            DependencyProperty.RegisterAttached("RowCount",
                typeof(int),
                typeof(UniSizedGrid),
                new PropertyMetadata(-1, RowCountChanged));

        public int RowCount
        {
            get => (int)GetValue(RowCountProperty);
            set => SetValue(RowCountProperty, value);
        }

        /// <summary>
        /// Rebuilds from scratch, so any rows declared in markup are discarded. Example: RowCount 3
        /// with RowHeight 40 gives three 40-pixel rows; with RowHeight at -1 or 0, the three rows
        /// are Auto-sized.
        /// </summary>
        public static void RowCountChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {

            if ((int)e.NewValue >= 0)
            {
                var grid = (Grid)obj;
                grid.RowDefinitions.Clear();
                var rowHeight = (int)grid.GetValue(RowHeightProperty);
                var tempHeight = GridLength.Auto;
                if (rowHeight > 0)
                {
                    tempHeight = new GridLength(rowHeight);
                }

                for (int i = 0; i < (int)e.NewValue; ++i)
                {
                    grid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = tempHeight
                    });
                }
            }
        }

        #endregion

        #region RowHeightProperty

        public static readonly DependencyProperty RowHeightProperty =
            DependencyProperty.RegisterAttached("RowHeight",
                typeof(int),
                typeof(UniSizedGrid),
                new PropertyMetadata(-1, RowHeightChanged));

        public int RowHeight
        {
            get => (int)GetValue(RowHeightProperty);
            set => SetValue(RowHeightProperty, value);
        }

        /// <summary>
        /// Overwrites the height of every existing row but never adds rows. Unlike RowCountChanged,
        /// a value of 0 here gives zero-pixel rows rather than Auto.
        /// </summary>
        public static void RowHeightChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if ((int)e.NewValue >= 0)
            {
                var grid = (Grid)obj;
                foreach (RowDefinition row in grid.RowDefinitions)
                {
                    row.Height = new GridLength((int)e.NewValue);
                }
            }
        }

        #endregion

        #region ColumnCountProperty

        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.RegisterAttached("ColumnCount",
                typeof(int),
                typeof(UniSizedGrid),
                new PropertyMetadata(-1, ColumnCountChanged));

        public int ColumnCount
        {
            get => (int)GetValue(ColumnCountProperty);
            set => SetValue(ColumnCountProperty, value);
        }

        /// <summary>
        /// Mirrors RowCountChanged for columns: clears all column definitions and adds the new
        /// count, each one pixel-wide when ColumnWidth is above 0 and Auto otherwise.
        /// </summary>
        public static void ColumnCountChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if ((int)e.NewValue >= 0)
            {
                var grid = (Grid)obj;
                grid.ColumnDefinitions.Clear();
                var columnWidth = (int)grid.GetValue(ColumnWidthProperty);
                var tempWdith = GridLength.Auto;
                if (columnWidth > 0)
                {
                    tempWdith = new GridLength(columnWidth);
                }

                for (int i = 0; i < (int)e.NewValue; ++i)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = tempWdith
                    });
                }
            }
        }

        #endregion

        #region ColumnWidthProperty

        public static readonly DependencyProperty ColumnWidthProperty =
            DependencyProperty.RegisterAttached("ColumnWidth",
                typeof(int),
                typeof(UniSizedGrid),
                new PropertyMetadata(-1, ColumnWidthChanged));

        public int ColumnWidth
        {
            get => (int)GetValue(ColumnWidthProperty);
            set => SetValue(ColumnWidthProperty, value);
        }

        /// <summary>
        /// Sets every existing column to the new width in pixels, including 0; negative values
        /// leave the widths unchanged.
        /// </summary>
        public static void ColumnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if ((int)e.NewValue >= 0)
            {
                var grid = (Grid)obj;
                foreach (ColumnDefinition col in grid.ColumnDefinitions)
                {
                    col.Width = new GridLength((int)e.NewValue);
                }
            }
        }

        #endregion

    }
}
