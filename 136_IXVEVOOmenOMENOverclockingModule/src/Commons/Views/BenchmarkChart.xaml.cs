/*
 * Draws a line chart of benchmark scores from the view model's LineChartItems. It builds a fixed
 * background grid, and for each result a marker, a score label and a hover tooltip, then a
 * connecting polyline and a faint filled area beneath it. A size change of the inner grid loads
 * the BenchmarkViewModel from DataContext, binds its items as ItemsSource and redraws. After that,
 * Add, Remove or Replace changes on that collection queue a redraw on the dispatcher. Each redraw
 * first widens the score range to fit the data, then derives pixel scales from DataArea's size,
 * then places points, so those steps must keep that order. Points use Y measured upward from the
 * canvas bottom, and the line shapes are flipped to match.
 */
#pragma warning disable 162
namespace IXVEVO.Omen.OMENOverclockingModule.Commons.Views
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.IntelSDK.Models;
    using IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels;

    /// <summary>
    /// Interaction logic for BenchmarkChart.xaml
    /// </summary>
    public partial class BenchmarkChart : System.Windows.Controls.UserControl
    {
        // DependencyProperty as the backing store for ItemsSource.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
                                nameof(ItemsSource),
                                typeof(System.Collections.IEnumerable),
                                typeof(BenchmarkChart),
                                new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        private const string STRITEMSOURCE = "ItemsSource";

        /// <summary>
        /// Set only by AssignContext, which runs on a grid size change; until then
        /// CollectionChanged just logs and draws nothing.
        /// </summary>
        private BenchmarkViewModel VM { get; set; }
        public BenchmarkChart()
        {
            // InitializeComponent must run first, because InitBackgroundLines adds rows, columns
            // and children to bkLineArea, which the XAML creates.
            this.InitializeComponent();
            this.InitBackgroundLines();
        }
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)this.GetValue(ItemsSourceProperty);
            set => this.SetValue(ItemsSourceProperty, value);
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Senders of any other type are ignored.
            if (sender is BenchmarkChart control)
            {
                control.OnItemsSourceChanged(
                    e.OldValue as IEnumerable,
                    e.NewValue as IEnumerable);
            }
        }

        /// <summary>
        /// Moves the collection change subscription from the old items source to the new one.
        /// </summary>
        /// <param name="oldValue">The old items source.</param>
        /// <param name="newValue">The new items source.</param>
        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Unsubscribing the old collection stops a replaced source from still triggering
            // redraws. A new source that does not implement INotifyCollectionChanged is stored but
            // never triggers a redraw by itself.
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= this.CollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += this.CollectionChanged;
            }
        }
        /// <summary>
        /// Chart position of each drawn result, with Y measured upward. UpdateLinePoints fills it,
        /// CreatePolyLine and CreateGradientArea read it, and every redraw clears it first.
        /// </summary>
        private System.Windows.Media.PointCollection linePoints = new System.Windows.Media.PointCollection();
        /// <summary>
        /// Replaced on each redraw: offsetX becomes the width of one star unit of the column
        /// layout, and offsetY becomes the number of pixels per score unit.
        /// </summary>
        private double offsetX = 10;
        private double offsetY = 10;
        /// <summary>
        /// Range 0 to 10000 until AssignContext copies the view model's boundaries.
        /// ResetValueBoundary can only lower the minimum and raise the maximum, and its changes
        /// last until the next AssignContext.
        /// </summary>
        private double valueMin = 0;
        private double valueMax = 10000;
        /// <summary>
        /// Only the first five results get their own X slot; any later result falls back to
        /// offsetX.
        /// </summary>
        private readonly int pointCount = 5;
        private List<Double> OffsetTable_X = new List<double>();
        /// <summary>
        /// Total star units across the background columns, set in InitBackgroundLines and used as
        /// the divisor for offsetX.
        /// </summary>
        private int equalOfHorizontal = 0;

        /// <summary>
        /// Initializes the background lines.
        /// </summary>
        private void InitBackgroundLines()
        {
            // 20 equal rows, with vertical lines drawn after the first five columns.
            int firstRowCount = 20;
            int firstColCount = 5;

            // Column widths are 1*, four of 8*, then 2*, which totals 35 star units, the value
            // stored in equalOfHorizontal below.
            for (int i = 0; i < 6; i++)
            {
                if (i == 0)
                {
                    ColumnDefinition column = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
                    bkLineArea.ColumnDefinitions.Add(column);

                }
                else if (i == 5)
                {
                    ColumnDefinition column = new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) };
                    bkLineArea.ColumnDefinitions.Add(column);

                }
                else
                {
                    ColumnDefinition column = new ColumnDefinition() { Width = new GridLength(8, GridUnitType.Star) };
                    bkLineArea.ColumnDefinitions.Add(column);
                }



            }
            equalOfHorizontal = 35;

            for (int i = 0; i < firstRowCount; i++)
            {
                RowDefinition row = new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) };
                bkLineArea.RowDefinitions.Add(row);
            }
            SolidColorBrush lineColor = Application.Current.Resources["HighContrast_Module_Grid_BG_11"] as SolidColorBrush;
            // Puts a 1 px vertical line on the right edge of columns 0 to 4, so the narrow last
            // column gets no line of its own.
            for (int i = 0; i < firstColCount; i++)
            {
                Border border = new Border() { Width = 1, HorizontalAlignment = HorizontalAlignment.Right, Background = lineColor };
                Grid.SetColumn(border, i);
                Grid.SetRowSpan(border, firstRowCount);
                bkLineArea.Children.Add(border);
            }
            // Puts a 1 px horizontal line at the bottom of each row, spanning all six columns.
            for (int i = 0; i < firstRowCount; i++)
            {
                Border border = new Border() { Height = 1, VerticalAlignment = VerticalAlignment.Bottom, Background = lineColor };
                Grid.SetRow(border, i);
                Grid.SetColumnSpan(border, firstColCount + 1);
                bkLineArea.Children.Add(border);
            }

        }
        /// <summary>
        /// Handles the CollectionChanged event of the ItemsSource control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The redraw reads VM.LineChartItems, so nothing is drawn before AssignContext has set
            // VM.
            if (this.VM == null)
            {
                this.LogError("[OMEN OC] BenchmarkChart CollectionChanged VM == NULL");
                return;
            }
            // Move and Reset actions do not trigger a redraw.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    // The redraw is queued on the application's dispatcher, so it runs after this
                    // handler returns and on that dispatcher's thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IEnumerable<BenchmarkResult> results = this.ItemsSource.Cast<BenchmarkResult>().ToList();
                        this.DrawDataHistories();
                    }));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Grid_s the size changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every size change reloads the view model and its boundaries before drawing, so any
            // range widening from earlier redraws starts over from the view model's values.
            this.AssignContext(this.DataContext);
            this.DrawDataHistories();
        }
        private void AssignContext(object context)
        {
            try
            {
                // Any other context logs an error and keeps the previous VM. Exceptions are logged
                // and not rethrown.
                if (context is BenchmarkViewModel vm)
                {
                    this.VM = vm;
                    // Assigning ItemsSource goes through OnItemsSourceChanged, which moves the
                    // collection subscription to this list.
                    ItemsSource = this.VM.LineChartItems;
                    this.valueMin = this.VM.BoundaryMinValue;
                    this.valueMax = this.VM.BoundaryMaxValue;
                }
                else
                {
                    this.LogError("[OMEN OC] BenchmarkViewModel AssignContext VM == NULL");
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }
        private void Outter_MouseEnter(object sender, MouseEventArgs e)
        {
            // The tooltip is opened by hand because UpdateLinePoints disables the tooltip service
            // on each marker.
            var ellipse = sender as Ellipse;
            var toolTip = ellipse.ToolTip as ToolTip;
            toolTip.IsOpen = true;
            this.Cursor = Cursors.Hand;

        }

        private void Outter_MouseLeave(object sender, MouseEventArgs e)
        {
            var ellipse = sender as Ellipse;
            var toolTip = ellipse.ToolTip as ToolTip;
            toolTip.IsOpen = false;
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Draws the data histories.
        /// </summary>
        private void DrawDataHistories()
        {
            // Everything is cleared and rebuilt from scratch. Boundaries must be set before ticks
            // because offsetY depends on them, and ticks before points because points read
            // OffsetTable_X.
            this.linePoints.Clear();
            this.datalineCanvas.Children.Clear();
            this.bkCanvas.Children.Clear();
            this.ResetValueBoundary();
            this.ResetChartTick();

            // The index picks the point's X slot and decides whether its label gets the last-item
            // highlight.
            for (int i = 0; i < this.VM.LineChartItems.Count; i++)
            {
                this.UpdateLinePoints(this.VM.LineChartItems[i], i);
            }

            this.CreatePolyLine();
            this.CreateGradientArea();
        }
        /// <summary>
        /// Resets the value boundary.
        /// </summary>
        private void ResetValueBoundary()
        {
            // The maximum search starts at 0, so with an empty list or only negative scores it
            // stays 0. The minimum search then starts from that maximum.
            double maxValue = 0;
            foreach (var data in this.VM.LineChartItems)
            {
                if (data.BenchmarkScore > maxValue)
                {
                    maxValue = data.BenchmarkScore;
                }
            }

            double minValue = maxValue;
            foreach (var data in this.VM.LineChartItems)
            {
                if (data.BenchmarkScore < minValue)
                {
                    minValue = data.BenchmarkScore;
                }
            }
            // The minimum is only ever lowered, to the whole thousand below. For example, a lowest
            // score of 3500 with valueMin 5000 gives Floor(3.5) = 3, so the minimum becomes 3000.
            if (this.VM.LineChartItems.Count != 0)
            {
                if (minValue < this.valueMin)
                {
                    double floorValue = Math.Floor(minValue / 1000);
                    this.valueMin = floorValue * 1000;
                }
            }
            //Process Max
            if (maxValue > this.valueMax)
            {
                double floorValue = Math.Floor(Math.Max(maxValue, this.valueMax) / 1000);
                this.valueMax = (floorValue + 2) * 1000;
            }
            else if (maxValue <= this.valueMax)
            {
                //Avoid line and tick too close
                double ceilingValue = Math.Ceiling((this.valueMax - maxValue) / 1000);
                // If the gap to the top is under 2000, the maximum is raised. For example, a
                // highest score of 9500 with valueMax 10000 gives a gap ceiling of 1 and a score
                // ceiling of 10, so the maximum becomes 11000. A highest score of 7000 gives a gap
                // ceiling of 3, which leaves the maximum unchanged.
                double maxValueCeiling = Math.Ceiling(maxValue / 1000);
                if (ceilingValue < 2)
                {
                    this.valueMax = (ceilingValue + maxValueCeiling) * 1000;
                }
            }
            // The view model receives the final range as strings, presumably for the axis labels.
            this.VM.MaxValueStr = this.valueMax.ToString();
            this.VM.MinValueStr = this.valueMin.ToString();
        }

        /// <summary>
        /// Resets the chart tick.
        /// Y-Axis
        /// </summary>
        private void ResetChartTick()
        {
            // A fresh table is built on each redraw, so it follows the current width.
            this.OffsetTable_X = new List<double>();
            // For example, a width of 700 divided by 35 gives 20, so the slots are at X = 20, 180,
            // 340, 500 and 660. These are the right edges of columns 0 to 4 when DataArea and
            // bkLineArea share a width.
            this.offsetX = this.DataArea.ActualWidth / this.equalOfHorizontal;
            // For example, a height of 200 over the range 0 to 10000 gives 0.02, so a score of
            // 5000 sits 100 px up from the bottom.
            this.offsetY = this.DataArea.ActualHeight / (this.valueMax - this.valueMin);
            for (int i = 0; i < this.pointCount; i++)
            {
                double atPosX = this.offsetX + (this.offsetX * 8 * i);
                this.OffsetTable_X.Add(atPosX);
            }
        }
        /// <summary>
        /// Updates the line points.
        /// </summary>
        /// <param name="result">The result.</param>
        private void UpdateLinePoints(BenchmarkResult result, int index)
        {
            // Y is the distance above the canvas bottom, measured from valueMin, which is why the
            // shapes below are placed with SetBottom.
            double atPosX = this.offsetX;
            double atPosY = this.offsetY * (result.BenchmarkScore - this.valueMin);
            if (this.OffsetTable_X.Count > index)
            {
                atPosX = this.OffsetTable_X[index];
            }

            // The 20 px outer circle, centred on the point, is the hover target that shows the
            // tooltip.
            Ellipse outter = new Ellipse();
            outter.Visibility = Visibility.Visible;
            outter.Width = 20;
            outter.Height = 20;
            outter.Fill = Application.Current.Resources["HighContrast_LineChart_Ellipse_Border_White"] as SolidColorBrush;
            outter.MouseEnter += Outter_MouseEnter;
            outter.MouseLeave += Outter_MouseLeave;
            this.datalineCanvas.Children.Add(outter);
            System.Windows.Controls.Canvas.SetLeft(outter, (atPosX - (outter.Width / 2)));
            System.Windows.Controls.Canvas.SetBottom(outter, (atPosY - (outter.Height / 2)));

            Ellipse inner = new Ellipse();
            inner.Visibility = Visibility.Visible;
            inner.Width = 12;
            inner.Height = 12;
            inner.Fill = Application.Current.Resources["HighContrast_LineChart_Ellipse_Fill_Pink"] as SolidColorBrush;
            // The inner dot ignores hit testing, so the pointer over it still counts as being over
            // the outer circle and keeps its tooltip open.
            inner.IsHitTestVisible = false;
            this.datalineCanvas.Children.Add(inner);
            System.Windows.Controls.Canvas.SetLeft(inner, (atPosX - (inner.Width / 2)));
            System.Windows.Controls.Canvas.SetBottom(inner, (atPosY - (inner.Height / 2)));

            // Tooltip layout: a 64 px top row with the date and time, and a 32 px bottom row with
            // the score on a pink background.
            StackPanel toolTipContent1 = new StackPanel();
            toolTipContent1.Orientation = Orientation.Vertical;

            Border eightPixel = new Border();
            eightPixel.Height = 8;

            TextBlock toolTipDate = new TextBlock();
            toolTipDate.FontFamily = new FontFamily("Gotham-Book");
            toolTipDate.FontSize = 14;
            toolTipDate.Foreground = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Text_1"] as SolidColorBrush;
            toolTipDate.HorizontalAlignment = HorizontalAlignment.Center;
            toolTipDate.VerticalAlignment = VerticalAlignment.Center;
            toolTipDate.Text = result.ResultDate.ToString();

            TextBlock toolTipTime = new TextBlock();
            toolTipTime.FontFamily = new FontFamily("Gotham-Book");
            toolTipTime.FontSize = 14;
            toolTipTime.Foreground = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Text_1"] as SolidColorBrush;
            toolTipTime.HorizontalAlignment = HorizontalAlignment.Center;
            toolTipTime.VerticalAlignment = VerticalAlignment.Center;
            toolTipTime.Text = result.ResultTime.ToString();

            Border sixPixel = new System.Windows.Controls.Border();
            eightPixel.Height = 16;

            toolTipContent1.Children.Add(eightPixel);
            toolTipContent1.Children.Add(toolTipDate);
            toolTipContent1.Children.Add(toolTipTime);
            toolTipContent1.Children.Add(sixPixel);

            TextBlock toolTipContent2 = new TextBlock();
            toolTipContent2.FontFamily = new FontFamily("VenusRising-Regular");
            toolTipContent2.FontSize = 18;
            toolTipContent2.Foreground = Application.Current.Resources["HighContrast_Text_Grey90C_Selected"] as SolidColorBrush;
            toolTipContent2.HorizontalAlignment = HorizontalAlignment.Center;
            toolTipContent2.VerticalAlignment = VerticalAlignment.Center;
            toolTipContent2.Text = result.BenchmarkScoreDisplay;
            toolTipContent2.Margin = new Thickness(-1);

            Border border1 = new Border();
            border1.Background = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Border_White"] as SolidColorBrush;
            border1.BorderThickness = new Thickness(0);

            Border border2 = new Border();
            border2.Background = Application.Current.Resources["HighContrast_LineChart_DateTextBlock_Border_Pink"] as SolidColorBrush;
            border2.BorderThickness = new Thickness(0);
            border2.Margin = new Thickness(-1);
            border2.VerticalAlignment = VerticalAlignment.Stretch;

            Grid toolTipContent = new System.Windows.Controls.Grid();
            toolTipContent.Width = 160;
            toolTipContent.Height = 96;
            toolTipContent.Margin = new Thickness(-5, -5, -5, -5);
            //Set height
            RowDefinition gridRow1 = new System.Windows.Controls.RowDefinition() { Height = new System.Windows.GridLength(64) };
            RowDefinition gridRow2 = new System.Windows.Controls.RowDefinition() { Height = new System.Windows.GridLength(32) };
            toolTipContent.RowDefinitions.Add(gridRow1);
            toolTipContent.RowDefinitions.Add(gridRow2);

            Grid.SetRow(border1, 0);
            Grid.SetRow(toolTipContent1, 0);
            Grid.SetRow(border2, 1);
            Grid.SetRow(toolTipContent2, 1);
            toolTipContent.Children.Add(border1);
            toolTipContent.Children.Add(toolTipContent1);
            toolTipContent.Children.Add(border2);
            toolTipContent.Children.Add(toolTipContent2);

            // The tooltip is anchored to the outer circle and opens above it, shifted 70 px left
            // to centre it over the marker.
            ToolTip tooltip = new ToolTip();
            tooltip.Style = new System.Windows.Style();
            tooltip.Placement = PlacementMode.Top;
            tooltip.Content = toolTipContent;
            tooltip.PlacementTarget = outter;

            outter.ToolTip = tooltip;
            // Disabling the service stops the tooltip from showing on its own; Outter_MouseEnter
            // and Outter_MouseLeave open and close it instead.
            ToolTipService.SetIsEnabled(outter, false);
            ToolTipService.SetHorizontalOffset(tooltip, -70);
            ToolTipService.SetVerticalOffset(tooltip, 0);

            Label sampleLabel = new Label();
            sampleLabel.FontFamily = new FontFamily("Venus Rising");
            sampleLabel.FontSize = 16;
            sampleLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
            sampleLabel.VerticalContentAlignment = VerticalAlignment.Center;
            sampleLabel.Foreground = Application.Current.Resources["HighContrast_Text_Grey90C_Selected"] as SolidColorBrush;

            //last tips
            if (index == (this.VM.LineChartItems.Count - 1))
            {
                sampleLabel.Background = Application.Current.Resources["HighContrast_Text_HighLightPink"] as SolidColorBrush;
            }

            sampleLabel.Height = 30;
            sampleLabel.Width = 60;
            sampleLabel.Content = result.BenchmarkScoreDisplay;
            this.datalineCanvas.Children.Add(sampleLabel);
            System.Windows.Controls.Canvas.SetLeft(sampleLabel, (atPosX - (sampleLabel.Width / 2)));
            // The label's bottom edge sits at the point's Y plus the outer circle's 10 px radius,
            // so the label rests just above the marker.
            System.Windows.Controls.Canvas.SetBottom(sampleLabel, (atPosY + (outter.Height / 2)));

            // The point is added in item order, which is the order the polyline connects.
            this.linePoints.Add(new System.Windows.Point(atPosX, atPosY));
        }
        /// <summary>
        /// Creates the poly line.
        /// </summary>
        private void CreatePolyLine()
        {
            Polyline polyLine = new Polyline();
            // Flipping on Y and then moving the line down by the canvas height draws a point at y
            // at ActualHeight minus y, which matches the bottom-based placement of the markers.
            polyLine.RenderTransform = new System.Windows.Media.ScaleTransform(1, -1);
            System.Windows.Controls.Canvas.SetTop(polyLine, this.bkCanvas.ActualHeight);
            polyLine.Points = this.linePoints;
            polyLine.StrokeThickness = 4;
            polyLine.Stroke = Application.Current.Resources["HighContrast_LineChart_Ellipse_Fill_Pink"] as System.Windows.Media.SolidColorBrush;
            this.bkCanvas.Children.Add(polyLine);
        }

        /// <summary>
        /// Creates the gradient area.
        /// </summary>
        private void CreateGradientArea()
        {
            // With no points there is nothing to fill.
            if (this.linePoints == null || this.linePoints.Count == 0)
            {
                return;
            }
            PathFigure myPathFigure = new System.Windows.Media.PathFigure();
            // The closed outline runs from the first X at Y = 0, up through each point, and down
            // to the last X at Y = 0. Its segments are created unstroked, so only the fill is
            // visible.
            myPathFigure.StartPoint = new Point(this.linePoints[0].X, 0);
            myPathFigure.IsClosed = true;
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
            for (int i = 0; i < this.linePoints.Count; i++)
            {
                myPathSegmentCollection.Add(new LineSegment(this.linePoints[i], false));
            }
            myPathSegmentCollection.Add(new LineSegment(new Point(this.linePoints[this.linePoints.Count - 1].X, 0), false));
            myPathFigure.Segments = myPathSegmentCollection;
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            myPathFigureCollection.Add(myPathFigure);
            PathGeometry myPathGeometry = new PathGeometry();
            myPathGeometry.Figures = myPathFigureCollection;

            System.Windows.Media.SolidColorBrush gradientStop = (Application.Current.Resources["HighContrast_LineChart_Gradient_Start"] as System.Windows.Media.SolidColorBrush);
            var gradient1 = (Application.Current.Resources["HighContrast_LineChart_Gradient_Stop"] as System.Windows.Media.SolidColorBrush);
            System.Windows.Media.LinearGradientBrush myLinearGradientBrush = new System.Windows.Media.LinearGradientBrush();

            // The brush runs vertically through the path's bounding box, from the start colour at
            // one edge to the stop colour at the other.
            myLinearGradientBrush.StartPoint = new Point(0.5, 0);
            myLinearGradientBrush.EndPoint = new Point(0.5, 1);
            myLinearGradientBrush.GradientStops.Add(new System.Windows.Media.GradientStop(gradientStop.Color, 0.0));
            myLinearGradientBrush.GradientStops.Add(new System.Windows.Media.GradientStop(gradient1.Color, 1));

            System.Windows.Shapes.Path gradientPath = new System.Windows.Shapes.Path();
            //Need to change direction before go to Y-Axis
            gradientPath.RenderTransform = new System.Windows.Media.ScaleTransform(1, -1);

            // Uses the same flip and offset as the polyline, so the area lines up under it.
            System.Windows.Controls.Canvas.SetTop(gradientPath, this.bkCanvas.ActualHeight);
            gradientPath.Data = myPathGeometry;
            gradientPath.Fill = myLinearGradientBrush;
            gradientPath.Opacity = 0.1;
            this.bkCanvas.Children.Add(gradientPath);
            // The default ZIndex is 0, so this sets -1, which draws the area beneath the polyline
            // in bkCanvas.
            Panel.SetZIndex(gradientPath, Panel.GetZIndex(gradientPath) - 1);
        }

    }
}
