/*
 * Draws a WPF bar chart on two canvases: one for horizontal grid lines, one for the bars and a
 * hover tooltip. Bars come from an ObservableCollection of BarChartDATA bound to ItemSource, and
 * each Add trims the oldest item past DataCount and redraws. Bar heights and grid spacing scale
 * between Min and Max, with the formula chosen by BarChartType. Hover and click feed
 * UserMouseInBarIndex and UserMouseSelectBarIndex, which rely on each bar's position in the canvas
 * children matching its collection index.
 */
using IXVEVO.Omen.OverclockingAMDModule.Models;
using IXVEVO.Omen.OverclockingAMDModule.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXVEVO.Omen.OverclockingAMDModule.Views
{
    public partial class BarchartControl : UserControl
    {
        /// <summary>
        /// Registered under the name "ItemSource"; the callback moves the collection-changed
        /// subscription from the old value to the new one.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
           DependencyProperty.Register("ItemSource", typeof(IEnumerable), typeof(BarchartControl), new PropertyMetadata(OnItemSourcePropertyChanged));
        public IEnumerable ItemSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
        private static void OnItemSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is BarchartControl control))
            {
                return;
            }

            control.OnItemSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
        }

        private void OnItemSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Unsubscribing here stops a replaced collection from still triggering redraws of this
            // chart.
            if (oldValue is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged -= newValueINotifyCollectionChanged_CollectionChanged;
            }
            if (newValue is INotifyCollectionChanged observableNew)
            {
                observableNew.CollectionChanged += newValueINotifyCollectionChanged_CollectionChanged;
            }
            // Only an ObservableCollection<BarChartDATA> is drawn here; any other enumerable is
            // not drawn now.
            var col = newValue as ObservableCollection<BarChartDATA>;
            if (col == null)
            {
                return;
            }
            RedrawBar(col);
        }

        private void newValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var col = sender as ObservableCollection<BarChartDATA>;
            // Only Add actions redraw. Other actions are ignored, including the Remove raised by
            // RemoveAt below, so trimming causes no second redraw. Example: DataCount 5 and a
            // sixth item arrives → the oldest is removed and five are redrawn.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                barCanvas.Children.Clear();
                // A DataCount of -1 means no limit, so nothing is trimmed.
                if (col.Count > _dataCnt && _dataCnt != -1)
                {
                    col.RemoveAt(0);
                }
                RedrawBar(col);
            }
        }
        public static readonly DependencyProperty BarchartTitleProperty =
        DependencyProperty.Register(nameof(BarchartTitle), typeof(string), typeof(BarchartControl), new PropertyMetadata(string.Empty, OnBarchartTitleChangedCallback));
        public string BarchartTitle
        {
            get => (string)GetValue(BarchartTitleProperty);
            set => SetValue(BarchartTitleProperty, value);
        }
        public static void OnBarchartTitleChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is BarchartControl control))
            {
                return;
            }
            control.BarchartTitle = e.NewValue.ToString();

        }

        public static readonly DependencyProperty DisplayUnitProperty =
            DependencyProperty.Register(nameof(DisplayUnit), typeof(string), typeof(BarchartControl), new PropertyMetadata(string.Empty, OnDisplayUnitChanged));
        public string DisplayUnit
        {
            get => (string)GetValue(DisplayUnitProperty);
            set => SetValue(DisplayUnitProperty, value);
        }
        private static void OnDisplayUnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is BarchartControl control))
            {
                return;
            }
            control.DisplayUnit = (string)e.NewValue;
        }

        public static readonly DependencyProperty YAxisMinValueProperty =
            DependencyProperty.Register(nameof(YAxisMinValue), typeof(double), typeof(BarchartControl), new PropertyMetadata(0.0, OnYAxisMinValueChangedCallback));
        public double YAxisMinValue
        {
            get => (double)GetValue(YAxisMinValueProperty);
            set => SetValue(YAxisMinValueProperty, value);
        }
        public static void OnYAxisMinValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is BarchartControl control))
            {
                return;
            }
            control.YAxisMinValue = (double)e.NewValue;
            // Min is stored without a redraw; the grid lines pick up the new minimum on the next
            // Max change, size change or chart-type change.
            control.Min = (double)e.NewValue;
        }
        public static readonly DependencyProperty YAxisMaxValueProperty =
            DependencyProperty.Register(nameof(YAxisMaxValue), typeof(double), typeof(BarchartControl), new PropertyMetadata(0.0, OnYAxisMaxValueChangedCallback));
        public double YAxisMaxValue
        {
            get => (double)GetValue(YAxisMaxValueProperty);
            set => SetValue(YAxisMaxValueProperty, value);
        }
        public static void OnYAxisMaxValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is BarchartControl control))
            {
                return;
            }
            control.YAxisMaxValue = (double)e.NewValue;
            // The Max setter redraws the background only when the value actually changes.
            control.Max = (double)e.NewValue;
        }

        public static readonly DependencyProperty BarChartTypeProperty =
            DependencyProperty.Register(nameof(BarChartType), typeof(UIType), typeof(BarchartControl), new PropertyMetadata(UIType.None, OnBarchartTypeChanged));
        public UIType BarChartType
        {
            get => (UIType)GetValue(BarChartTypeProperty);
            set => SetValue(BarChartTypeProperty, value);
        }

        private static void OnBarchartTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is BarchartControl control))
            {
                return;
            }
            control.BarChartType = (UIType)e.NewValue;
            // Only the grid lines are redrawn here; bars follow on the next collection Add or size
            // change.
            control.RedrawBackground();
        }
        public static readonly DependencyProperty UserMouseInBarIndexProperty =
            DependencyProperty.Register(nameof(UserMouseInBarIndex), typeof(int), typeof(BarchartControl), new PropertyMetadata(-1, OnUserMouseInBarIndexPropertyChanged));

        public int UserMouseInBarIndex
        {
            get => (int)GetValue(UserMouseInBarIndexProperty);
            set => SetValue(UserMouseInBarIndexProperty, value);
        }
        static void OnUserMouseInBarIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is BarchartControl control))
            {
                return;
            }
            // Indexes address barCanvas.Children directly, which works because RedrawBar adds bars
            // in collection order and the tooltip last; -1 means no bar is hovered.
            int oldIndex = (int)e.OldValue;
            if (oldIndex != -1)
            {
                (control.barCanvas.Children[oldIndex] as Grid).Opacity = TheMouseOutOpacityOfBar;
            }
            int newIndex = (int)e.NewValue;
            if (newIndex != -1)
            {
                var grid = control.barCanvas.Children[newIndex] as Grid;
                // UpdateToolTip sets this property to the same index again, which raises no second
                // change, so the recursion stops there.
                control.UpdateToolTip(grid);
                grid.Opacity = TheMouseInOpacityOfBar;
            }
        }

        public static readonly DependencyProperty UserMouseSelectBarIndexProperty =
            DependencyProperty.Register(nameof(UserMouseSelectBarIndex), typeof(string), typeof(BarchartControl), new PropertyMetadata("-1", OnUserMouseSelectBarIndexPropertyChanged));

        public string UserMouseSelectBarIndex
        {
            get => (string)GetValue(UserMouseSelectBarIndexProperty);
            set => SetValue(UserMouseSelectBarIndexProperty, value);
        }
        static void OnUserMouseSelectBarIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is BarchartControl control))
            {
                return;
            }
            if (!(control.DataContext is OverclockingAMDControlViewModel))
            {
                return;
            }
            int newIndex = -1;
            // The index is held as a string; unparsable text, -1, a DataContext that isn't the
            // view model or an ItemSource that isn't the observable collection all end the
            // callback early.
            if (!int.TryParse(e.NewValue.ToString(), out newIndex))
            {
                return;
            }
            var obs = control.ItemSource as ObservableCollection<BarChartDATA>;
            if (obs == null || newIndex == -1)
            {
                return;
            }
            var item = obs[newIndex];
        }

        /// <summary>
        /// Height in pixels of the arrow at the bottom of the tooltip outline; it is also the
        /// arrow's half-width.
        /// </summary>
        const int TheHeightOfToolTipArrow = 10;


        const double TheMouseInOpacityOfBar = 0.5;

        const double TheMouseOutOpacityOfBar = 0.3;
        /// <summary>
        /// Number of bar slots; -1 makes the slot count follow the collection size and turns off
        /// trimming.
        /// </summary>
        private int _dataCnt = 5;
        private double _min;
        public int DataCount { get => _dataCnt; set => _dataCnt = value; }
        public double Min { get => _min; set => _min = value; }
        private double _max;

        public double Max
        {
            get => _max;
            set
            {
                if (_max == value)
                {
                    return;
                }
                _max = value;
                RedrawBackground();
            }
        }
        public BarchartControl()
        {
            this.InitializeComponent();
            // A resize of the control redraws both layers; a resize of the tooltip rebuilds its
            // arrow outline.
            this.SizeChanged += BarchartControl_SizeChanged;
            gridTooltip.SizeChanged += GridTooltip_SizeChanged;
        }
        #region Events

        #region Bar Events
        /// <summary>
        /// Highlights the bar and moves the tooltip over it; UpdateToolTip also records the bar's
        /// index.
        /// </summary>
        private void SpForBar_MouseEnter(object sender, MouseEventArgs e)
        {
            var sp = sender as Grid;
            sp.Opacity = TheMouseInOpacityOfBar;
            UpdateToolTip(sp);
        }
        private void SpForBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The bar's Tag holds its data item and IndexOf finds its position. The index is
            // stored as a string, so clicking the same bar twice raises the change only once.
            var data = (BarChartDATA)(sender as Grid).Tag;
            var index = (ItemSource as ObservableCollection<BarChartDATA>).IndexOf(data);
            UserMouseSelectBarIndex = index.ToString();
        }
        private void SpForBar_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Grid).Opacity = TheMouseOutOpacityOfBar;
            // Resetting to -1 lets the next entry into any bar, even the same one, raise a change.
            UserMouseInBarIndex = -1;
        }
        #endregion
        #region tooltip events
        private void GridTooltip_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any exception, for example when the first child isn't a Polygon, is swallowed and
            // the outline stays as it was.
            try
            {
                // The outline is a box as wide as the title and as tall as the title minus the
                // arrow, with a downward arrow centred at the bottom. Example: 120 x 50 gives a
                // body from y 0 to 40, shoulders at (50,40) and (70,40) and the tip at (60,50).
                var tooltipHeight = gridToolTipTitle.ActualHeight;
                var tooltipWidth = gridToolTipTitle.ActualWidth;
                (gridToolTipTitle.Children[0] as Polygon).Points = new PointCollection(new List<Point>()
    {
        new Point(tooltipWidth / 2,tooltipHeight),
        new Point(tooltipWidth / 2 - TheHeightOfToolTipArrow,tooltipHeight - TheHeightOfToolTipArrow),
        new Point(0,tooltipHeight - TheHeightOfToolTipArrow),
        new Point(0,0),
        new Point(tooltipWidth,0),
        new Point(tooltipWidth,tooltipHeight-TheHeightOfToolTipArrow),
        new Point(tooltipWidth / 2+ TheHeightOfToolTipArrow,tooltipHeight - TheHeightOfToolTipArrow),
        new Point(tooltipWidth / 2,tooltipHeight)
    });
            }
            catch (Exception)
            {
            }
        }
        #endregion
        private void BarchartControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Before layout the width is 0 or NaN and every bar width would be zero, so nothing is
            // drawn yet.
            if (double.IsNaN(barCanvas.ActualWidth) || barCanvas.ActualWidth == 0)
            {
                return;
            }
            RedrawBackground();
            RedrawBar(ItemSource as ObservableCollection<BarChartDATA>);
        }
        #endregion Events
        #region Private function
        void UpdateToolTip(Grid gd)
        {
            // Assumes the grid's Tag is a BarChartDATA and ItemSource is the observable
            // collection.
            var bd = (BarChartDATA)gd.Tag;
            var index = (ItemSource as ObservableCollection<BarChartDATA>).IndexOf(bd);
            UserMouseInBarIndex = index;
            var gdHeight = gd.ActualHeight;
            var gdLeft = Canvas.GetLeft(gd);

            // The tooltip's bottom sits at the bar's top, and its centre lines up with the bar's
            // centre using the tooltip's set Width.
            Canvas.SetBottom(gridTooltip, gdHeight);
            Canvas.SetLeft(gridTooltip, gdLeft + gd.Width / 2 - gridTooltip.Width / 2);
            textBlockToolTipDataValue.Text = bd.Yvalue.ToString() + DisplayUnit;
            textBlockToolTip.Text = bd.YDT.ToString("MMMM dd, yyyy HH:mm:ss") ?? "";
        }
        void RedrawBar(ObservableCollection<BarChartDATA> barDatt)
        {
            if (barDatt == null || barDatt.Count == 0)
            {
                return;
            }
            // This also exits before layout, while the canvas has no width.
            if (barCanvas.ActualWidth == 0)
            {
                return;
            }
            // Clear also removes the tooltip, which is added back after the bars.
            barCanvas.Children.Clear();
            foreach (var item in barCanvas.Children)
            {
                if (item is Grid)
                {
                    (item as Grid).MouseEnter -= SpForBar_MouseEnter;
                    (item as Grid).MouseLeave -= SpForBar_MouseLeave;
                    (item as Grid).MouseLeftButtonDown -= SpForBar_MouseLeftButtonDown;
                }
            }
            SolidColorBrush solidColorBrush1 = Application.Current.Resources["solidColorBrush1"] as SolidColorBrush;
            SolidColorBrush solidColorBrush2 = Application.Current.Resources["solidColorBrush2"] as SolidColorBrush;
            SolidColorBrush solidColorBrush3 = Application.Current.Resources["solidColorBrush3"] as SolidColorBrush;
            SolidColorBrush solidColorBrush4 = Application.Current.Resources["solidColorBrush4"] as SolidColorBrush;
            SolidColorBrush solidColorBrush5 = Application.Current.Resources["solidColorBrush5"] as SolidColorBrush;

            LinearGradientBrush lineGradientBrush1 = Application.Current.Resources["lineGradientBrush1"] as LinearGradientBrush;
            LinearGradientBrush lineGradientBrush2 = Application.Current.Resources["lineGradientBrush2"] as LinearGradientBrush;
            LinearGradientBrush lineGradientBrush3 = Application.Current.Resources["lineGradientBrush3"] as LinearGradientBrush;
            LinearGradientBrush lineGradientBrush4 = Application.Current.Resources["lineGradientBrush4"] as LinearGradientBrush;
            LinearGradientBrush lineGradientBrush5 = Application.Current.Resources["lineGradientBrush5"] as LinearGradientBrush;
            // The width is divided by one extra slot to leave half-slot margins. Example: width
            // 600 and 5 slots → perBarWidth ceil(600/6) = 100, bar width 85.
            var slotCnt = _dataCnt == -1 ? barDatt.Count() : _dataCnt;
            var perBarWidth = Math.Ceiling(barCanvas.ActualWidth / (slotCnt + 1));
            var barLeft = 0.0;
            double heightPer = 0;


            // Missing items become empty slots on the left, so the bars stay right-aligned.
            // Example: 3 items in 5 slots → plusEmptData 2, bars at left 250, 350 and 450.
            var plusEmptData = slotCnt - barDatt.Count();
            for (int i = 1; i < barDatt.Count() + 1; i++)
            {
                var sp = new Grid() { Opacity = TheMouseOutOpacityOfBar, DataContext = this.DataContext };

                switch (BarChartType)
                {
                    case UIType.CPU:
                        // Linear scale plus 5 px for the cap row. Example: min 0, max 100, canvas
                        // height 200, value 50 → 50*200/100+5 = 105.
                        sp.Height = ((barDatt[i - 1].Yvalue - _min) * barCanvas.ActualHeight) / (_max - _min) + 5;
                        break;
                    // Example: min 1.0 and max 1.5 give 50 steps; a value of 1.25 → 25*200/50+5 =
                    // 105 on a 200 px canvas.
                    case UIType.Voltage:
                        // For voltage the offset from _min is multiplied by 100 and measured
                        // against floor((max-min)*100) steps.
                        sp.Height = (barDatt[i - 1].Yvalue - _min) * 100 * barCanvas.ActualHeight / Math.Floor((_max - _min) * 100) + 5;
                        break;
                    // For any other type the method returns at the first bar, leaving the canvas
                    // empty, tooltip included.
                    default:
                        return;
                }
                sp.Tag = barDatt[i - 1];
                sp.RowDefinitions.Add(new RowDefinition());
                sp.RowDefinitions.Add(new RowDefinition());
                // Row 0 is a 5 px coloured cap, matching the +5 added to the height; row 1 is the
                // gradient body that fills the rest.
                sp.RowDefinitions[0].Height = new GridLength(5, GridUnitType.Pixel);
                sp.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                sp.Width = perBarWidth - 15;
                Canvas.SetBottom(sp, 0);
                barLeft = perBarWidth * (i + plusEmptData) - perBarWidth / 2;
                Canvas.SetLeft(sp, barLeft);
                sp.MouseEnter += SpForBar_MouseEnter;
                sp.MouseLeave += SpForBar_MouseLeave;
                sp.MouseLeftButtonDown += SpForBar_MouseLeftButtonDown;
                Border rectangle = new Border();
                Grid.SetRow(rectangle, 0);
                Grid grid = new Grid();
                Grid.SetRow(grid, 1);


                // The colour band follows bar height as a percentage of the canvas: above 50 gives
                // a red cap, then thresholds at 40, 30, 20 and 10, and 10 or below keeps the
                // defaults set next. Example: 105 of 200 → 52.5 → red.
                heightPer = sp.Height / barCanvas.ActualHeight * 100;
                rectangle.Background = solidColorBrush1;
                grid.Background = lineGradientBrush1;
                if (heightPer > 50)
                {
                    grid.Background = lineGradientBrush5;
                    rectangle.Background = Brushes.Red;
                }
                else if (heightPer > 40)
                {
                    rectangle.Background = solidColorBrush5;
                    grid.Background = lineGradientBrush4;
                }
                else if (heightPer > 30)
                {
                    rectangle.Background = solidColorBrush4;
                    grid.Background = lineGradientBrush3;
                }
                else if (heightPer > 20)
                {
                    rectangle.Background = solidColorBrush3;
                    grid.Background = lineGradientBrush1;
                }
                else if (heightPer > 10)
                {
                    rectangle.Background = solidColorBrush2;
                    grid.Background = lineGradientBrush1;
                }

                grid.Cursor = Cursors.Hand;
                sp.Children.Add(rectangle);
                sp.Children.Add(grid);
                barCanvas.Children.Add(sp);
            }
            // Added last so that bar indexes in Children match collection indexes.
            barCanvas.Children.Add(gridTooltip);
        }

        void RedrawBackground()
        {
            double hlfec = 0;
            var solidColorBrushBackground = Application.Current.Resources["GreyishBrownColor"] as SolidColorBrush;
            switch (BarChartType)
            {
                case UIType.CPU:
                    // hlfec is the number of grid steps: the value range for CPU, hundredths of
                    // the range for Voltage.
                    hlfec = _max - _min;
                    break;
                case UIType.Voltage:
                    hlfec = Math.Floor((_max - _min) * 100);
                    break;
                // Other types return before clearing, so the existing lines stay.
                default:
                    return;

            }
            bkCanvas.Children.Clear();
            // The step height is truncated to two decimals. Example: height 200 with 100 steps →
            // plus 2.
            var plus = Math.Floor(bkCanvas.ActualHeight / hlfec * 100) / 100;
            for (int i = 0; i < (int)hlfec; i++)
            {
                // Lines are drawn at step 0 and every even step. Example: 100 steps give 50 lines
                // at y 0, 4, … 196. When max equals min, hlfec is 0 and no line is drawn.
                if (i <= 0 || i % 2 != 1)
                {
                    Line line = new Line();
                    line.X1 = 0;
                    line.X2 = bkCanvas.ActualWidth;
                    line.Y1 = i * plus;
                    line.Y2 = i * plus;
                    line.Stroke = solidColorBrushBackground;
                    line.StrokeThickness = 0.5;
                    bkCanvas.Children.Add(line);
                }

            }
        }
        #endregion
    }
}
