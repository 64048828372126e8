/*
 * Draws a benchmark-score line chart by hand on two canvases. Horizontal grid lines go on
 * bkCanvas. Divider lines, score dots with tooltips and labels, the score polyline and a faint
 * filled area go on lineCanvas. The top and bottom of the scale are stored as strings in
 * vModel.MaxValue.MenuName and vModel.MinValue.MenuName, and every redraw parses them back. A
 * redraw runs on each resize and on each Add to the bound ItemsSource collection: both paths clear
 * the canvases, draw the dividers first, place one point per item of vModel.LineChartItems, then
 * build the polyline and area from the shared linePoints collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using Ellipse = System.Windows.Shapes.Ellipse;
using Label = System.Windows.Controls.Label;
using Line = System.Windows.Shapes.Line;
using Panel = System.Windows.Controls.Panel;
using ToolTip = System.Windows.Controls.ToolTip;
using ViewModels = IXVEVO.Omen.OverclockingModule.ViewModels;

namespace IXVEVO.Omen.OverclockingModule.Views
{
    /// <summary>
    /// Interaction logic for OverclockingLineChart.xaml
    /// </summary>
    public partial class OverclockingLineChart
    {
        /// <summary>
        /// Stroke thickness shared by the horizontal and the vertical grid lines.
        /// </summary>
        private const double lineStorke = 0.5;
        /// <summary>
        /// Serves as the inset of the two outer divider lines from the left and right edges, and as
        /// the height of each score label.
        /// </summary>
        private const double verticalLineInterval = 30;
        /// <summary>
        /// Used as the stroke thickness of the score polyline.
        /// </summary>
        private const double lineChartGap = 4;
        private const double ChartMaxMinGap = 400;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
        private const string STRITEMSOURCE = nameof(ItemsSource);
        private const string STRLINECHARTITEMS = "LineChartItems";
        /// <summary>
        /// Read once from DataContext in the constructor; every drawing method takes the scale
        /// strings and the items from it.
        /// </summary>
        private ViewModels.OverclockingLineChartViewModel vModel;
        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is OverclockingLineChart control)
            {
                control.OnItemsSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
            }
        }
        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one, so only
        /// the current ItemsSource can trigger a redraw; a collection without
        /// INotifyCollectionChanged is bound but never observed.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Remove handler for oldValue.CollectionChanged
            if (oldValue is INotifyCollectionChanged incc)
            {
                incc.CollectionChanged -= newValueINotifyCollectionChanged_CollectionChanged;
            }

            // Add handler for newValue.CollectionChanged (if possible)
            if (newValue is INotifyCollectionChanged newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged += newValueINotifyCollectionChanged_CollectionChanged;
            }
        }

        /// <summary>
        /// Redraws the whole chart only when items are added, while other actions such as Remove or
        /// Reset leave the drawing unchanged; the redraw reads vModel.LineChartItems rather than
        /// the sender collection.
        /// </summary>
        private void newValueINotifyCollectionChanged_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            double max = double.Parse(vModel.MaxValue.MenuName);
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                BenchmarkResult tmp = e.NewItems[0] as BenchmarkResult;
                // The scale has to be recomputed before any point is placed, because
                // UpdateLinePoints parses the new MenuName strings.
                ReDrawBackgroundMaxMin(tmp, true);
                // DrawVerticalLine clears lineCanvas and puts the five dividers at Children[0] to
                // Children[4], which UpdateLinePoints indexes, so this call has to come before the
                // loop.
                DrawVerticalLine();
                // Without this clear, points from the previous drawing would stay in the shared
                // collection and the polyline would run back over them.
                linePoints.Clear();
                for (int i = 0; i < vModel.LineChartItems.Count; i++)
                {
                    UpdateLinePoints(vModel.LineChartItems[i], i);
                }
                CreatePolyLine();
                CreateGradientArea();
            }
        }

        /// <summary>
        /// Recomputes both scale strings from the current items, then redraws the background lines.
        /// Max and Min over an empty item list throw InvalidOperationException, so at least one
        /// item is required.
        /// </summary>
        private void ReDrawBackgroundMaxMin(BenchmarkResult tmp, bool isMax)
        {
            bkCanvas.Children.Clear();

            double vModelMaxValue = vModel.LineChartItems.ToList().Max(x => x.BenchmarkScore);
            // The top of the scale is the highest score rounded down to a thousand, plus 2000: for
            // example, 12345 gives 12345 + 2000 - 345 = 14000.
            vModel.MaxValue.MenuName = (vModelMaxValue + 2000 - vModelMaxValue % 1000).ToString();
            double vModelMinValue = vModel.LineChartItems.ToList().Min(x => x.BenchmarkScore);
            double minValue = 0;
            if (vModelMinValue > 3000)
            {
                // The bottom of the scale is the lowest score rounded down to a thousand, minus
                // 3000: for example, 8456 gives 5000. A lowest score of 3000 or below gives 0, so
                // the bottom never goes negative.
                minValue = vModelMinValue - 3000 - vModelMinValue % 1000;
            }

            vModel.MinValue.MenuName = minValue.ToString();
            DrawBackGroundLine();
        }

        PointCollection linePoints = new PointCollection();
        /// <summary>
        /// vModel is taken from DataContext right after InitializeComponent. If DataContext is not
        /// an OverclockingLineChartViewModel at that moment, vModel stays null and resize redraws
        /// are skipped.
        /// </summary>
        public OverclockingLineChart()
        {
            InitializeComponent();
            vModel = this.DataContext as ViewModels.OverclockingLineChartViewModel;

            this.SizeChanged += OverclockingLineChart_SizeChanged;
        }

        /// <summary>
        /// Redraws everything at the new size with the existing scale strings, without recomputing
        /// them; nothing is drawn until the view model reports that it is initialized.
        /// </summary>
        private void OverclockingLineChart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (vModel == null || !vModel.InitalizeCheck())
            {
                return;
            }

            DrawBackGroundLine();
            DrawVerticalLine();
            // Same order as the Add handler: dividers first, then the points, then the polyline
            // and area built from the refilled point list.
            linePoints.Clear();
            for (int i = 0; i < vModel.LineChartItems.Count; i++)
            {
                UpdateLinePoints(vModel.LineChartItems[i], i);
            }
            CreatePolyLine();
            CreateGradientArea();
        }

        /// <summary>
        /// 繪製背景水平線
        /// </summary>
        private void DrawBackGroundLine()
        {
            bkCanvas.Children.Clear();
            Line line;
            SolidColorBrush colorBrush = Application.Current.Resources["HighContrast_Text_GreyBrownish"] as SolidColorBrush;
            if (colorBrush == null)
            {
                return;
            }
            double start = 0;
            double dis = 0;
            start = double.Parse(vModel.MaxValue.MenuName) - double.Parse(vModel.MinValue.MenuName);
            dis = ((bkCanvas.ActualHeight) / start) * 20;
            #region 建立所有的Line
            for (double i = 0; i < start; i++)
            {
                // True for i = 0 and for every even i, so odd steps are skipped.
                if (!(i > 0) || i % 2 != 1)
                {
                    line = new Line();
                    line.X1 = 0;
                    line.X2 = bkCanvas.ActualWidth;
                    line.Y1 = i * dis;
                    line.Y2 = i * dis;
                    line.Stroke = colorBrush;
                    line.StrokeThickness = lineStorke;
                    if (line.Y2 > bkCanvas.ActualHeight)
                    {
                        break;
                    }
                    bkCanvas.Children.Add(line);
                }
            }
            #endregion
        }
        /// <summary>
        /// Draws five full-height dividers: one at x = 30, one at W - 30, and three that split the
        /// span between them into four equal parts. For example, W = 630 gives 30, 172.5, 315,
        /// 457.5 and 600. They are added left to right, so Children[k] is the k-th divider.
        /// </summary>
        private void DrawVerticalLine()
        {
            lineCanvas.Children.Clear();
            Line line;
            SolidColorBrush colorBrush = Application.Current.Resources["HighContrast_Text_GreyBrownish"] as SolidColorBrush;
            double startLine = lineCanvas.ActualWidth - verticalLineInterval;
            double tempLine = ((startLine - verticalLineInterval) / 4);
            line = new Line();
            line.X1 = verticalLineInterval;
            line.X2 = verticalLineInterval;
            line.Y1 = 0;
            line.Y2 = lineCanvas.ActualHeight;
            line.Stroke = colorBrush;
            line.StrokeThickness = lineStorke;
            lineCanvas.Children.Add(line);
            for (double i = 1; i < 4; i++)
            {
                line = new Line();
                line.X1 = verticalLineInterval + (i * tempLine);
                line.X2 = verticalLineInterval + (i * tempLine);
                line.Y1 = 0;
                line.Y2 = lineCanvas.ActualHeight;
                line.Stroke = colorBrush;
                line.StrokeThickness = lineStorke;
                lineCanvas.Children.Add(line);
            }
            line = new Line();
            line.X1 = startLine;
            line.X2 = startLine;
            line.Y1 = 0;
            line.Y2 = lineCanvas.ActualHeight;
            line.Stroke = colorBrush;
            line.StrokeThickness = lineStorke;
            lineCanvas.Children.Add(line);
        }

        /// <summary>
        /// Places the dot, tooltip and score label for the item at position index on divider number
        /// index, then appends its point to linePoints. The x position comes from
        /// lineCanvas.Children[index] cast to Line, so index must be 0 to 4 and the dividers must
        /// be the first children of the canvas.
        /// </summary>
        private void UpdateLinePoints(BenchmarkResult result, int index)
        {
            double dividingLineX1 = (lineCanvas.Children[index] as Line).X1;
            double max = double.Parse(vModel.MaxValue.MenuName);
            double y;
            double min = double.Parse(vModel.MinValue.MenuName);
            double interval = max - min;
            // Height above the canvas bottom in proportion to the score within min..max: with min
            // 5000, max 14000, height 450 and score 12345, y = 450 * 7345 / 9000 = 367.25.
            y = (lineCanvas.ActualHeight * (result.BenchmarkScore - min)) / interval;
            Ellipse ellOutter = new Ellipse();
            ellOutter.Visibility = Visibility.Visible;
            ellOutter.Width = 20;
            ellOutter.Height = 20;
            ellOutter.Fill = Application.Current.Resources["HighContrast_LineChart_Ellipse_Border_White"] as SolidColorBrush;
            ellOutter.MouseEnter += Outter_MouseEnter;
            ellOutter.MouseLeave += Outter_MouseLeave;
            lineCanvas.Children.Add(ellOutter);
            // Positions are set from the bottom edge so that y counts upward, the same way as the
            // flipped polyline and area.
            Canvas.SetLeft(ellOutter, dividingLineX1 - ellOutter.Width / 2);
            Canvas.SetBottom(ellOutter, y - ellOutter.Height / 2);
            Ellipse ellInner = new Ellipse();
            ellInner.Visibility = Visibility.Visible;
            ellInner.Width = 12;
            ellInner.Height = 12;
            ellInner.Fill = Application.Current.Resources["HighContrast_LineChart_Ellipse_Fill_Pink"] as SolidColorBrush;
            // Lets mouse events reach the outer ellipse underneath, which holds the tooltip
            // handlers.
            ellInner.IsHitTestVisible = false;
            lineCanvas.Children.Add(ellInner);
            Canvas.SetLeft(ellInner, dividingLineX1 - ellInner.Width / 2);
            Canvas.SetBottom(ellInner, y - ellInner.Height / 2);
            #region ToolTip內容
            // The tooltip body is a 160 by 96 grid. Its 64-pixel top row shows the result date and
            // time over the white border resource, and its 32-pixel bottom row shows the score
            // over the pink border resource.
            StackPanel spContent = new StackPanel();
            spContent.Orientation = Orientation.Vertical;
            Border innerBorderContentTop = new Border();
            innerBorderContentTop.Height = 8;
            TextBlock tbContentUp = new TextBlock();
            tbContentUp.FontFamily = new FontFamily("Gotham-Book");
            tbContentUp.FontSize = 14;
            tbContentUp.Foreground = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Text_1"] as SolidColorBrush;
            tbContentUp.HorizontalAlignment = HorizontalAlignment.Center;
            tbContentUp.VerticalAlignment = VerticalAlignment.Center;
            tbContentUp.Text = result.ResultDate.ToString();
            TextBlock tbContentDown = new TextBlock();
            tbContentDown.FontFamily = new FontFamily("Gotham-Book");
            tbContentDown.FontSize = 14;
            tbContentDown.Foreground = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Text_1"] as SolidColorBrush;
            tbContentDown.HorizontalAlignment = HorizontalAlignment.Center;
            tbContentDown.VerticalAlignment = VerticalAlignment.Center;
            tbContentDown.Text = result.ResultTime.ToString();
            Border innerBorderContentDown = new Border();
            innerBorderContentTop.Height = 16;
            spContent.Children.Add(innerBorderContentTop);
            spContent.Children.Add(tbContentUp);
            spContent.Children.Add(tbContentDown);
            spContent.Children.Add(innerBorderContentDown);
            TextBlock tbContentBottom = new TextBlock();
            tbContentBottom.FontFamily = new FontFamily("VenusRising-Regular");
            tbContentBottom.FontSize = 18;
            tbContentBottom.Foreground = Application.Current.Resources["HighContrast_Text_Grey90C_Selected"] as SolidColorBrush;
            tbContentBottom.HorizontalAlignment = HorizontalAlignment.Center;
            tbContentBottom.VerticalAlignment = VerticalAlignment.Center;
            tbContentBottom.Text = result.BenchmarkScoreDisplay;
            tbContentBottom.Margin = new Thickness(-1);
            Border border1 = new Border();
            border1.Background = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Border_White"] as SolidColorBrush;
            border1.BorderThickness = new Thickness(0);
            Border border2 = new Border();
            border2.Background = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Border_Pink"] as SolidColorBrush;
            border2.BorderThickness = new Thickness(0);
            border2.Margin = new Thickness(-1);
            border2.VerticalAlignment = VerticalAlignment.Stretch;
            Grid myGrid = new Grid();
            myGrid.Width = 160;
            myGrid.Height = 96;
            myGrid.Margin = new Thickness(-5, -5, -5, -5);
            RowDefinition gridRow1 = new RowDefinition();
            gridRow1.Height = new GridLength(64);
            RowDefinition gridRow2 = new RowDefinition();
            gridRow2.Height = new GridLength(32);
            myGrid.RowDefinitions.Add(gridRow1);
            myGrid.RowDefinitions.Add(gridRow2);
            Grid.SetRow(border1, 0);
            Grid.SetRow(spContent, 0);
            Grid.SetRow(border2, 1);
            Grid.SetRow(tbContentBottom, 1);
            myGrid.Children.Add(border1);
            myGrid.Children.Add(spContent);
            myGrid.Children.Add(border2);
            myGrid.Children.Add(tbContentBottom);
            #endregion
            ToolTip toolTip = new ToolTip();
            // Setting an empty Style explicitly stops an implicit ToolTip style from the
            // application resources from being applied.
            toolTip.Style = new Style();
            toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            toolTip.Content = myGrid;
            toolTip.PlacementTarget = ellOutter;
            ellOutter.ToolTip = toolTip;
            // Turns off ToolTipService's automatic display, so the tooltip opens only through
            // Outter_MouseEnter and closes only through Outter_MouseLeave.
            ToolTipService.SetIsEnabled(ellOutter, false);
            ToolTipService.SetHorizontalOffset(toolTip, -70);
            ToolTipService.SetVerticalOffset(toolTip, 0);
            Label lr = new Label();
            lr.FontFamily = new FontFamily("Venus Rising");
            lr.FontSize = 18;
            lr.HorizontalContentAlignment = HorizontalAlignment.Center;
            lr.VerticalContentAlignment = VerticalAlignment.Center;
            lr.Foreground = Application.Current.Resources["HighContrast_Text_Grey90C_Selected"] as SolidColorBrush;
            // Only the label of the last item gets the highlight background.
            if (index == (vModel.LineChartItems.Count - 1))
            {
                lr.Background = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Border_Pink_2"] as SolidColorBrush;
            }
            lr.Height = verticalLineInterval;
            lr.Width = 85;
            lr.Content = result.BenchmarkScoreDisplay;
            lineCanvas.Children.Add(lr);
            Canvas.SetLeft(lr, dividingLineX1 - lr.Width / 2);
            // The label's bottom edge sits at the top of the 20-pixel outer dot, so the label
            // appears just above the point.
            Canvas.SetBottom(lr, y + ellOutter.Height / 2);
            // Stored in the same bottom-up coordinates as the dots; the polyline and the area flip
            // them when drawn.
            linePoints.Add(new Point(dividingLineX1, y));
        }
        /// <summary>
        /// ScaleTransform(1, -1) mirrors y, and setting Top to the canvas height moves y = 0 onto
        /// the bottom edge, which turns the bottom-up points into canvas coordinates.
        /// </summary>
        private void CreatePolyLine()
        {
            Polyline pl = new Polyline();
            pl.RenderTransform = new ScaleTransform(1, -1);
            Canvas.SetTop(pl, lineCanvas.ActualHeight);
            pl.Points = linePoints;
            pl.StrokeThickness = lineChartGap;
            pl.Stroke = Application.Current.Resources["HighContrast_LineChart_Ellipse_Fill_Pink"] as SolidColorBrush;
            lineCanvas.Children.Add(pl);
        }

        /// <summary>
        /// Fills the area under the score line. The figure starts on the baseline below the first
        /// point, runs through every point, drops to the baseline below the last point and closes.
        /// Its segments are not stroked, so only the fill shows. It is flipped like the polyline
        /// and drawn at 10% opacity.
        /// </summary>
        private void CreateGradientArea()
        {
            if (linePoints == null || linePoints.Count == 0)
            {
                return;
            }

            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(linePoints[0].X, 0);
            pf.IsClosed = true;
            PathSegmentCollection pscollection = new PathSegmentCollection();
            for (int i = 0; i < linePoints.Count; i++)
            {
                pscollection.Add(new LineSegment(linePoints[i], false));
            }
            pscollection.Add(new LineSegment(new Point(linePoints[linePoints.Count - 1].X, 0), false));
            pf.Segments = pscollection;
            PathFigureCollection pfcollection = new PathFigureCollection();
            pfcollection.Add(pf);

            PathGeometry pg = new PathGeometry();
            pg.Figures = pfcollection;

            SolidColorBrush start = Application.Current.Resources["HighContrast_LineChart_Gradient_Start"] as SolidColorBrush;
            SolidColorBrush stop = Application.Current.Resources["HighContrast_LineChart_Gradient_Stop"] as SolidColorBrush;
            // In local coordinates the start color sits on the baseline side of the bounding box,
            // so after the flip it appears at the bottom of the area and the stop color at its
            // highest point.
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0.5, 0);
            brush.EndPoint = new Point(0.5, 1);
            brush.GradientStops.Add(new GradientStop(start.Color, 0.0));
            brush.GradientStops.Add(new GradientStop(stop.Color, 1.0));

            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
            path.RenderTransform = new ScaleTransform(1, -1);
            Canvas.SetTop(path, lineCanvas.ActualHeight);
            path.Data = pg;
            path.Fill = brush;
            path.Opacity = 0.1;
            lineCanvas.Children.Add(path);
            // With the default ZIndex of 0 this sets -1, which draws the area behind the dots,
            // labels, dividers and line.
            Panel.SetZIndex(path, Panel.GetZIndex(path) - 1);
        }

        #region 滑鼠進出外部Ellipse的事件 - 顯示/隱藏 之前的 ToolTip
        /// <summary>
        /// Opens the tooltip built for this dot in UpdateLinePoints; only outer ellipses subscribe
        /// to this handler, so sender is always one of them.
        /// </summary>
        private void Outter_MouseEnter(object sender, MouseEventArgs e)
        {
            ((sender as Ellipse).ToolTip as ToolTip).IsOpen = true;
        }

        /// <summary>
        /// Closes that same tooltip when the pointer leaves the dot.
        /// </summary>
        private void Outter_MouseLeave(object sender, MouseEventArgs e)
        {
            ((sender as Ellipse).ToolTip as ToolTip).IsOpen = false;
        }
        #endregion
    }
}
