/*
 * Draws a history of benchmark scores as a WPF line chart on two canvases. bkCanvas holds
 * horizontal grid lines; lineCanvas holds five vertical guide lines, plus a marker, label and
 * hover tooltip for each score, a polyline joining them and a faint gradient fill beneath. The
 * score bounds sit in the view model as strings in MaxValue.MenuName and MinValue.MenuName and are
 * parsed on each use. A resize, or an Add on the bound collection, rebuilds lineCanvas from
 * vModel.LineChartItems. The vertical lines are drawn first because each item's x position is read
 * from the child at its index.
 */
using IXVEVO.Omen.AutoOverclockingModule.ViewModels;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingLineChart.xaml 的交互逻辑
    /// </summary>
    public partial class AutoOverclockingLineChart : UserControl
    {
        #region First Definition
        /// <summary>
        /// Setting a collection here only hooks its change notifications; the points drawn are read
        /// from vModel.LineChartItems.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IEnumerable; }
            set { SetValue(ItemsSourceProperty, value); }
        }
        #endregion

        #region Event Definition
        /// <summary>
        /// Stroke thickness shared by the horizontal grid lines and the vertical guide lines.
        /// </summary>
        const double lineStorke = 0.5;
        /// <summary>
        /// Inset in pixels of the first and last vertical lines from the canvas edges, also reused
        /// as the height of each score label.
        /// </summary>
        const double verticalLineInterval = 30;
        const double lineChartGap = 4;
        /// <summary>
        /// Headroom in score units added above a new high score, or taken below a new low score,
        /// when the bounds move.
        /// </summary>
        const double ChartMaxMinGap = 400;
        #endregion

        #region Private Definition
        /// <summary>
        /// The change callback lets each new collection be subscribed and the one it replaces be
        /// released.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoOverclockingLineChart),
                new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        const string STRITEMSOURCE = "ItemsSource";
        const string STRLINECHARTITEMS = "LineChartItems";

        private AutoOverclockingLineChartViewModel vModel;

        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var autoOverclockingLineChart = sender as AutoOverclockingLineChart;
            if (autoOverclockingLineChart != null)
            {
                autoOverclockingLineChart.OnItemsSourceChanged(e.OldValue as IEnumerable, e.NewValue as IEnumerable);
            }
        }

        /// <summary>
        /// Detaching from the old collection before attaching to the new one keeps a replaced
        /// collection from still triggering redraws; a collection without INotifyCollectionChanged
        /// is accepted but never causes a redraw.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldValueINotifyCollectionChanged)
            {
                oldValueINotifyCollectionChanged.CollectionChanged -= newValueINotifyCollectionChanged_CollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged += newValueINotifyCollectionChanged_CollectionChanged;
            }
        }

        /// <summary>
        /// Only Add actions redraw the chart; Remove, Reset and the other actions leave it as it
        /// is. Only the first of the added items is checked against the bounds.
        /// </summary>
        private void newValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var MaxValue = double.Parse(vModel.MaxValue.MenuName);
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    BenchmarkResult tmp = e.NewItems[0] as BenchmarkResult;
                    // The max bound moves when the score reaches it or comes within 400 of it,
                    // e.g. max 3000 and score 2700 leave a gap of 300, so the max becomes 3100.
                    if (tmp.BenchmarkScore >= MaxValue || MaxValue - tmp.BenchmarkScore < ChartMaxMinGap)
                    {
                        ReDrawBackgroundMaxMin(tmp, true);
                    }
                    // Checked separately from the max test, so one score can move both bounds.
                    if (tmp.BenchmarkScore <= double.Parse(vModel.MinValue.MenuName))
                    {
                        ReDrawBackgroundMaxMin(tmp, false);
                    }
                    // Clearing first makes lineCanvas children 0 to 4 the fresh vertical lines
                    // that UpdateLinePoints reads.
                    linePoints.Clear();
                    lineCanvas.Children.Clear();

                    DrawVerticalLine();

                    for (int index = 0; index < vModel.LineChartItems.Count; index++)
                    {
                        UpdateLinePoints(vModel.LineChartItems[index], index);
                        // Set inside the loop, so DefaultView is hidden only when LineChartItems
                        // has at least one item.
                        vModel.DefaultView = Visibility.Hidden;
                    }
                    // Both run after the loop because they read the complete linePoints.
                    CreatePolyLine();
                    CreateGradientArea();
                    break;
                default:
                    break;
            }           
        }

        /// <summary>
        /// Clears the background and takes new bounds from one score. For a new maximum, the upper
        /// bound becomes score + 400. For a new minimum, the lower bound becomes score − 400 floored at "0", so a score
        /// of 300 gives "0".
        /// </summary>
        private void ReDrawBackgroundMaxMin(BenchmarkResult tmp, bool isMax)
        {
            bkCanvas.Children.Clear();
            //更新vModel显示的上下值
            if (isMax)
            {
                vModel.MaxValue.MenuName = (tmp.BenchmarkScore + ChartMaxMinGap).ToString();
            }
            else
            {
                vModel.MinValue.MenuName = (tmp.BenchmarkScore - ChartMaxMinGap) < 0 ? "0" : (tmp.BenchmarkScore - ChartMaxMinGap).ToString();
            }

            // Grid spacing is derived from the bounds, so the background is redrawn after every
            // bound change.
            DrawBackGroundLine();
        }

        /// <summary>
        /// Points in bottom-up coordinates: x is a vertical line's position, y the height above the
        /// canvas bottom. UpdateLinePoints fills it, the polyline and fill read it, and it is
        /// cleared before each rebuild.
        /// </summary>
        PointCollection linePoints = new PointCollection();
        #endregion

        #region Constructor
        public AutoOverclockingLineChart()
        {
            InitializeComponent();
            // DataContext is read once, right after InitializeComponent, so it has to come from
            // the XAML; if it is not an AutoOverclockingLineChartViewModel, vModel stays null and
            // resizes draw nothing.
            vModel = DataContext as AutoOverclockingLineChartViewModel;
            SizeChanged += OverclockingLineChart_SizeChanged;
        }

        /// <summary>
        /// Every position depends on ActualWidth and ActualHeight, so a resize rebuilds both
        /// canvases from scratch.
        /// </summary>
        private void OverclockingLineChart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Nothing is drawn until vModel.InitalizeCheck returns true.
            if (vModel == null || !vModel.InitalizeCheck())
            {
                return;
            }
            DrawBackGroundLine();
            linePoints.Clear();
            lineCanvas.Children.Clear();
            DrawVerticalLine();
            for (int index = 0; index < vModel.LineChartItems.Count; index++)
            {
                UpdateLinePoints(vModel.LineChartItems[index], index);
            }
            // CreateGradientArea reads linePoints[0], so with no items the line and fill are
            // skipped.
            if (linePoints.Count > 0)
            {
                CreatePolyLine();
                CreateGradientArea();
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Method: Draw Background Line
        /// </summary>
        private void DrawBackGroundLine()
        {
            //清除方便重绘
            bkCanvas.Children.Clear();
            Line line;
            // If the brush resource is missing, bkCanvas is left empty after the clear above.
            var lineColor = Application.Current.Resources["GreyishBrownColor"] as SolidColorBrush;
            if (lineColor == null)
            {
                return;
            }
            double valueInterval = 0;
            double pixelInterval = 0;

            valueInterval = double.Parse(vModel.MaxValue.MenuName) - double.Parse(vModel.MinValue.MenuName);
            // pixelInterval is the pixel height of 20 score units, e.g. a 200 px canvas and bounds
            // 1000 to 3000 give 200 / 2000 × 20 = 2 px.
            pixelInterval = bkCanvas.ActualHeight / valueInterval * 20;

            // yInterval counts steps, not pixels; the break below ends the loop once a line would
            // fall past the canvas height.
            for (double yInterval = 0; yInterval < bkCanvas.ActualHeight; yInterval++)
            {
                // Draws step 0 and every even step and skips odd ones, so lines are 40 score units
                // apart; with 2 px steps they sit at y = 0, 4, 8 and so on, measured from the top.
                if (!(yInterval > 0) || yInterval % 2 != 1)
                {

                    line = new Line();
                    line.X1 = 0;
                    line.X2 = bkCanvas.ActualWidth;
                    line.Y1 = yInterval * pixelInterval;
                    line.Y2 = yInterval * pixelInterval;
                    line.Stroke = lineColor;
                    line.StrokeThickness = lineStorke;
                    if (line.Y2 > bkCanvas.ActualHeight)
                    {
                        break;
                    }
                    bkCanvas.Children.Add(line);
                }
            }
        }
        #region Draw Vertical Line

        /// <summary>
        /// Method: Draw Vertical Line 
        /// </summary>
        private void DrawVerticalLine()
        {
            Line line;

            var lineColor = Application.Current.Resources["GreyishBrownColor"] as SolidColorBrush;
            // Five lines are spaced evenly between x = 30 and width − 30; a 300 px canvas gives
            // 30, 90, 150, 210 and 270.
            var Left = verticalLineInterval;
            var Right = lineCanvas.ActualWidth - verticalLineInterval;
            var valueInterval = (Right - Left) / 4;
            line = new Line();
            line.X1 = Left;
            line.X2 = Left;
            line.Y1 = 0;
            line.Y2 = lineCanvas.ActualHeight;
            line.Stroke = lineColor;
            line.StrokeThickness = lineStorke;
            lineCanvas.Children.Add(line);
            for (double xInterval = 1; xInterval < 4; xInterval++)
            {
                line = new Line();
                line.X1 = Left + xInterval * valueInterval;
                line.X2 = Left + xInterval * valueInterval;
                line.Y1 = 0;
                line.Y2 = lineCanvas.ActualHeight;
                line.Stroke = lineColor;
                line.StrokeThickness = lineStorke;
                lineCanvas.Children.Add(line);
            }
            line = new Line();
            line.X1 = Right;
            line.X2 = Right;
            line.Y1 = 0;
            line.Y2 = lineCanvas.ActualHeight;
            line.Stroke = lineColor;
            line.StrokeThickness = lineStorke;
            lineCanvas.Children.Add(line);
        }

        #endregion

        #region Update Line Points

        /// <summary>
        /// Method: Add LineChart Data
        /// </summary>
        private void UpdateLinePoints(BenchmarkResult result, int index)
        {
            // Relies on lineCanvas children 0 to 4 being the vertical lines, so item i is drawn on
            // line i and index has to stay below 5; the elements added below are appended after
            // those lines.
            double verticalLineLeft = ((lineCanvas.Children[index]) as Line).X1;
            double lineChartMax = double.Parse(vModel.MaxValue.MenuName);
            double lineChartMin = double.Parse(vModel.MinValue.MenuName);
            double lineChartLength = lineChartMax - lineChartMin;
            // Height above the canvas bottom, e.g. a 200 px canvas, bounds 1000 to 3000 and a
            // score of 2000 give 200 × 1000 / 2000 = 100.
            double lineHeight = lineCanvas.ActualHeight * (result.BenchmarkScore - lineChartMin) / lineChartLength;

            //线颜色
            SolidColorBrush lineBackground = new SolidColorBrush(Color.FromRgb(0xEE, 0xEE, 0xEE));
            // The 20 px ellipse is the hover target for the tooltip; SetLeft and SetBottom centre
            // it on the point.
            Ellipse inner = new Ellipse();
            inner.Visibility = Visibility.Visible;
            inner.Width = 20;
            inner.Height = 20;
            inner.Fill = lineBackground;
            inner.MouseEnter += Outter_MouseEnter;
            inner.MouseLeave += Outter_MouseLeave;
            lineCanvas.Children.Add(inner);

            Canvas.SetLeft(inner, verticalLineLeft - inner.Width / 2);
            Canvas.SetBottom(inner, lineHeight - inner.Height / 2);

            Ellipse circle = new Ellipse();
            circle.Visibility = Visibility.Visible;
            circle.Width = 12;
            circle.Height = 12;
            circle.Fill = new SolidColorBrush(Color.FromRgb(0xD4, 0x1F, 0xA7));
            // Not hit-testable, so the mouse reaches the larger ellipse underneath and its enter
            // and leave handlers still fire.
            circle.IsHitTestVisible = false;
            lineCanvas.Children.Add(circle);
            Canvas.SetLeft(circle, verticalLineLeft - circle.Width / 2);
            Canvas.SetBottom(circle, lineHeight - circle.Height / 2);

            #region StackPanelToolTip
            var toolTipDate = new TextBlock();
            toolTipDate.FontFamily = new FontFamily("Gotham-Book");

            toolTipDate.FontSize = 14;
            toolTipDate.Foreground = Brushes.Black;
            toolTipDate.HorizontalAlignment = HorizontalAlignment.Center;
            toolTipDate.VerticalAlignment = VerticalAlignment.Center;
            var contentData = result.ResultDate.ToString();
            toolTipDate.Text = contentData;

            var toolTipTime = new TextBlock();
            toolTipTime.FontFamily = new FontFamily("Gotham-Book");
            toolTipTime.FontSize = 14;
            toolTipTime.Foreground = Brushes.Black;
            toolTipTime.HorizontalAlignment = HorizontalAlignment.Center;
            toolTipTime.VerticalAlignment = VerticalAlignment.Center;
            var contentTime = result.ResultTime.ToString();
            toolTipTime.Text = contentTime;

            var borderBlank = new Border();
            borderBlank.Height = 16;
            var stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Vertical;

            var preBorder = new Border();
            preBorder.Height = 8;
            stackPanel.Children.Add(preBorder);
            stackPanel.Children.Add(toolTipDate);
            stackPanel.Children.Add(toolTipTime);
            stackPanel.Children.Add(borderBlank);

            var contentScore = result.BenchmarkScoreDisplay;
            var toolTipScore = new TextBlock();
            toolTipScore.FontFamily = new FontFamily("VenusRising-Regular");
            toolTipScore.FontSize = 18;
            toolTipScore.Foreground = Brushes.White;
            toolTipScore.HorizontalAlignment = HorizontalAlignment.Center;
            toolTipScore.VerticalAlignment = VerticalAlignment.Center;
            toolTipScore.Text = contentScore;
            toolTipScore.Margin = new Thickness(-1);

            var upperBorder = new Border();
            upperBorder.Background = lineBackground;
            upperBorder.BorderThickness = new Thickness(0);

            var topColorBorder = new Border();
            topColorBorder.Background = new SolidColorBrush(Color.FromRgb(0xD4, 0x1F, 0xA7));
            topColorBorder.BorderThickness = new Thickness(0);
            topColorBorder.Margin = new Thickness(-1);
            topColorBorder.VerticalAlignment = VerticalAlignment.Stretch;
            #endregion

            var grid = new Grid();
            grid.Width = 160;
            grid.Height = 96;
            grid.Margin = new Thickness(-5, -5, -5, -5);
            var rowDefinitionUpper = new RowDefinition();
            rowDefinitionUpper.Height = new GridLength(64);
            var rowDefinitionLower = new RowDefinition();
            rowDefinitionLower.Height = new GridLength(32);
            grid.RowDefinitions.Add(rowDefinitionUpper);
            grid.RowDefinitions.Add(rowDefinitionLower);

            Grid.SetRow(upperBorder, 0);
            Grid.SetRow(stackPanel, 0);
            Grid.SetRow(topColorBorder, 1);
            Grid.SetRow(toolTipScore, 1);

            grid.Children.Add(upperBorder);
            grid.Children.Add(stackPanel);
            grid.Children.Add(topColorBorder);
            grid.Children.Add(toolTipScore);

            ToolTip toolTip = new ToolTip();
            toolTip.Style = new Style();
            toolTip.Placement = PlacementMode.Top;
            toolTip.Content = grid;
            toolTip.PlacementTarget = inner;
            inner.ToolTip = toolTip;
            // Automatic tooltip display is turned off; the enter and leave handlers open and close
            // it instead.
            ToolTipService.SetIsEnabled(inner, false);

            ToolTipService.SetHorizontalOffset(toolTip, -70);
            ToolTipService.SetVerticalOffset(toolTip, 0);

            //Update label text in canvas 
            Label content = new Label();
            content.FontFamily = new FontFamily("Venus Rising");
            content.FontSize = 18;
            content.HorizontalContentAlignment = HorizontalAlignment.Center;
            content.VerticalContentAlignment = VerticalAlignment.Center;
            content.Foreground = new SolidColorBrush(Color.FromRgb(0xEE, 0xEE, 0xEE));
            // Only the last item in LineChartItems gets the highlight background.
            if (index == vModel.LineChartItems.Count - 1)
            {
                content.Background = new SolidColorBrush(Color.FromRgb(0xF9, 0x0F, 0x69)); ;
            }
            content.Height = verticalLineInterval;
            content.Width = 85;
            content.Content = result.BenchmarkScoreDisplay;

            lineCanvas.Children.Add(content);
            Canvas.SetLeft(content, verticalLineLeft - content.Width /2);
            // The label's bottom edge sits at the top of the 20 px ellipse, so the score shows
            // just above its marker.
            Canvas.SetBottom(content, lineHeight + inner.Height / 2);

            linePoints.Add(new Point(verticalLineLeft, lineHeight));
        }

        private void CreatePolyLine()
        {
            Polyline polyline = new Polyline();
            // Scaling y by −1 and moving the top to ActualHeight turns bottom-up points into
            // canvas coordinates, e.g. y = 100 on a 200 px canvas is drawn 100 px from the top.
            polyline.RenderTransform = new ScaleTransform(1, -1);
            Canvas.SetTop(polyline, lineCanvas.ActualHeight);
            polyline.Points = linePoints;
            polyline.StrokeThickness = 4;
            polyline.Stroke = new SolidColorBrush(Color.FromRgb(0xD4, 0x1F, 0xA7));
            lineCanvas.Children.Add(polyline);
        }

        private void CreateGradientArea()
        {
            PathFigure figure = new PathFigure();
            // The figure starts on the baseline under the first point, runs through every point
            // and drops back to the baseline under the last, closing into the area under the line.
            figure.StartPoint = new Point(linePoints[0].X, 0);
            figure.IsClosed = true;
            PathSegmentCollection segments = new PathSegmentCollection();
            for (int index = 0; index < linePoints.Count; index++)
            {
                // Passing false for isStroked draws no outline, so only the fill shows.
                segments.Add(new LineSegment(linePoints[index], false));
            }
            segments.Add(new LineSegment(new Point(linePoints[linePoints.Count - 1].X, 0), false));
            figure.Segments = segments;
            PathFigureCollection figures = new PathFigureCollection();
            figures.Add(figure);
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = figures;

            // 渐变刷
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.StartPoint = new Point(0.5, 0);
            linearGradientBrush.EndPoint = new Point(0.5, 1);
            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0x84, 0x38, 0xFF), 0.0));
            linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0xF9, 0x35, 0x0F), 1.0));

            Path path = new Path();
            // Same flip as the polyline, so the fill lines up with the line.
            path.RenderTransform = new ScaleTransform(1, -1);
            Canvas.SetTop(path, lineCanvas.ActualHeight);
            path.Data = pathGeometry;
            path.Fill = linearGradientBrush;
            path.Opacity = 0.1;
            lineCanvas.Children.Add(path);
            // Lowers the fill's z-index below the default, so it is drawn behind the markers,
            // labels and polyline.
            Panel.SetZIndex(path, Panel.GetZIndex(path) - 1);
        }

        /// <summary>
        /// The ellipse's automatic tooltip is disabled, so hovering opens it here and leaving
        /// closes it below.
        /// </summary>
        private void Outter_MouseEnter(object sender, MouseEventArgs e)
        {
            (((sender as Ellipse).ToolTip) as ToolTip).IsOpen = true; // 打开ToolTip
        }

        private void Outter_MouseLeave(object sender, MouseEventArgs e)
        {
            (((sender as Ellipse).ToolTip) as ToolTip).IsOpen = false; // 关闭ToolTip
        }
        #endregion
        #endregion
    }
}
