/*
 * Code-behind for a user control that draws SimpleLineChartData.IntValue values as a chain of Line
 * segments on a canvas. On each grid size change it reads the scale, boundaries and LineChartItems
 * from a SimpleLineChartViewModel DataContext, makes LineChartItems the ItemsSource, and redraws.
 * The CollectionChanged subscription follows ItemsSource. Add and Replace queue a full redraw on
 * the dispatcher, while Remove only remembers the removed item so the first segment can start at
 * its height. Each point advances one _offsetX step to the right. When there are more segments
 * than the horizontal scale, all lines shift left and the oldest are collapsed. Mouse movement
 * draws a hint line and reports the hovered index to the view model.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels;
using IXVEVO.Omen.OMENOverclockingModule.Models;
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

namespace IXVEVO.Omen.OMENOverclockingModule.Commons.Views
{
    /// <summary>
    /// SimpleLineChart.xaml 的互動邏輯
    /// </summary>
    public partial class SimpleLineChart : UserControl
    {
        public IEnumerable ItemsSource { 
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Changes are routed through OnItemsSourcePropertyChanged to the instance so the
        /// collection subscription moves with the source.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
         DependencyProperty.Register(
            "ItemsSource",
            typeof(IEnumerable),
            typeof(SimpleLineChart),
            new PropertyMetadata(OnItemsSourcePropertyChanged));

        private double _lineStorke { get; set; } = 3;

        /// <summary>
        /// Pixel step per data point; it stays at 10 until ResetChartTick recomputes it from the
        /// width.
        /// </summary>
        private double _offsetX { get; set; } = 10;

        /// <summary>
        /// Pixels per value unit, recomputed from the height and the current value range.
        /// </summary>
        private double _offsetY { get; set; } = 10;

        PointCollection linePoints = new PointCollection();

        public SimpleLineChart()
        {
            InitializeComponent();
        }
        private SimpleLineChartViewModel VM { get; set; }

        private int _scaleHorizental { get; set; }

        private int _scaleVertical { get; set; }

        private double _valueMin { get; set; }

        private double _valueMax { get; set; }

        /// <summary>
        /// Last removed item; when the canvas is empty, the next segment starts at this item's
        /// height instead of at the bottom.
        /// </summary>
        private SimpleLineChartData _valueBeRemove { get; set; }

        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is SimpleLineChart userControl)
            {
                userControl.OnItemsSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
            }
        }

        /// <summary>
        /// The handler is detached from the old collection, so a replaced source no longer triggers
        /// redraws on this control.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged ov)
            {
                ov.CollectionChanged -= CollectionChanged;
            }
            if (newValue is INotifyCollectionChanged nv)
            {
                nv.CollectionChanged += CollectionChanged;
            }
        }

        
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // VM is set only by AssignContext on a size change, so collection events that arrive
            // before then are logged and dropped.
            if (VM == null)
            {
                this.LogError("[OMEN OC] SimpleLineChart CollectionChanged VM == NULL");
                return;
            }
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:
                    // The clear runs inside the queued redraw, so each redraw starts from an
                    // empty canvas.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        linePoints.Clear();
                        lineCanvas.Children.Clear();
                        // Every item must be a SimpleLineChartData; Cast throws for any other
                        // type.
                        var source = ItemsSource.Cast<SimpleLineChartData>().ToList();
                        foreach (var item in source)
                        {
                            DrawHistoryLine(item);
                        }
                    }), null);
                    break;
                // Remove does not redraw; it only records the first removed item for
                // DrawLineInCanvas.
                case NotifyCollectionChangedAction.Remove:
                    try
                    {
                        _valueBeRemove = e.OldItems[0] as SimpleLineChartData;
                    }
                    catch (Exception ex)
                    {
                        this.LogException(ex);
                    }
                    break;
            }
        }

        /// <summary>
        /// Tick sizes depend on ActualWidth and ActualHeight, so the view-model values are read
        /// again and everything is redrawn. Rereading also resets the boundaries to the view
        /// model's values, undoing any widening done by ResetValueBoundary.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AssignContext(this.DataContext);
            DrawDataHistories();
        }

        /// <summary>
        /// Redraws synchronously from the current ItemsSource.
        /// </summary>
        private void DrawDataHistories()
        {
            lineCanvas.Children.Clear();
            var source = ItemsSource.Cast<SimpleLineChartData>().ToList();
            foreach (var item in source)
            {
                DrawHistoryLine(item);
            }
        }

        private void AssignContext(object context)
        {
            try
            {
                if (context is SimpleLineChartViewModel)
                {
                    VM = (SimpleLineChartViewModel)context;

                    _scaleHorizental = VM.EqualOfHorizental;

                    _scaleVertical = VM.EqualOfVertical;

                    _valueMin = VM.BoundaryMinValue;

                    _valueMax = VM.BoundaryMaxValue;

                    ItemsSource = VM.LineChartItems;
                }
                else
                {
                    this.LogError("[OMEN OC] SimpleLineChart AssignContext VM == NULL");
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Only widens the range. With min 10 and max 100: a value of 105 sets max to 106, a value
        /// of 4 sets min to 2, and a value of -3 sets min to -4. A value of exactly 0 below a
        /// positive min matches neither branch, so min stays the same.
        /// </summary>
        private void ResetValueBoundary(double data)
        {
            if (data > _valueMax)
            {
                _valueMax = data + 1;
            }
            if (data < _valueMin && data < 0)
            {
                _valueMin = data - 1;
            }
            if (data < _valueMin && data > 0)
            {
                _valueMin = data - 2;
            }
        }

        /// <summary>
        /// For example, a width of 300 with a horizontal scale of 30 gives 10 px per point, and a
        /// height of 200 with a range of 0 to 100 gives 2 px per unit.
        /// </summary>
        private void ResetChartTick()
        {
            _offsetX = DataArea.ActualWidth / (double)(_scaleHorizental);
            _offsetY = (double)(DataArea.ActualHeight / (_valueMax - _valueMin));
        }

        private void DrawHistoryLine(SimpleLineChartData data)
        {
            // The range and ticks are recomputed before each point; segments already on the canvas
            // keep the coordinates they were drawn with.
            var inputValue = (double)(data.IntValue);
            ResetValueBoundary(inputValue);
            ResetChartTick();

            DrawLineInCanvas(inputValue);
        }

        private void DrawLineInCanvas(double inputValue)
        {
            // The first segment starts at the bottom left unless a removed item supplies its
            // starting height.
            double startY = DataArea.ActualHeight;
            double startX = 0;
            if (lineCanvas.Children.Count > 0)
            {
                // Each new segment starts where the previous one ended; the canvas is expected to
                // hold only Line elements.
                var startLine = lineCanvas.Children.Cast<Line>().ToList().Last();
                startY = startLine.Y2;
                startX = startLine.X2;
            }
            else if (_valueBeRemove != null)
            {
                startY = DataToY((double)_valueBeRemove.IntValue);
            }

            var newLine = new Line();
            newLine.Stroke = VM.Singlebrush as System.Windows.Media.Brush;
            newLine.StrokeThickness = _lineStorke;
            newLine.StrokeStartLineCap = PenLineCap.Round;
            newLine.StrokeEndLineCap = PenLineCap.Round;
            newLine.X1 = startX;
            newLine.X2 = (startX + _offsetX);
            newLine.Y1 = startY;
            newLine.Y2 = DataToY(inputValue);
            lineCanvas.Children.Add(newLine);
            if (lineCanvas.Children.Count > _scaleHorizental)
            {
                NormoralnizeCanvas();
            }
        }

        /// <summary>
        /// WPF Y grows downward, so both branches put max at Y = 0 and min at the bottom. tmpDis is
        /// |value - min| in either form.
        /// </summary>
        private double DataToY(double inputValue)
        {
            var tmpDis = _valueMin < 0 ? Math.Abs(_valueMin - inputValue) : Math.Abs(inputValue - _valueMin);
            // The min-distance form is used when no value is positive. Otherwise the distance is
            // measured down from the max.
            var tmpD = _valueMax <= 0 ? DataArea.ActualHeight - (tmpDis * _offsetY) : DataArea.ActualHeight - ((_valueMax - inputValue) * _offsetY);
            if (_valueMax > 0)
            {
                // This flip leaves (max - value) * _offsetY. For example, with height 200, range 0
                // to 100 and 2 px per unit, a value of 75 gives Y = 50.
                tmpD = DataArea.ActualHeight - tmpD;
            }
            return tmpD;
        }

        /// <summary>
        /// Shifts every line left by one step and collapses the oldest Count - scale lines. With a
        /// scale of 30 and 31 lines, all lines shift and the first is hidden. Collapsed lines stay
        /// in Children.
        /// </summary>
        private void NormoralnizeCanvas()
        {
            var tmpLines = lineCanvas.Children.Cast<UIElement>().ToList();
            List<UIElement> tmpRanges = tmpLines.GetRange(0, tmpLines.Count - _scaleHorizental);
            foreach (var item in tmpLines)
            {
                (item as Line).X1 -= _offsetX;
                (item as Line).X2 -= _offsetX;
            }

            foreach (var item in tmpRanges.Where(x => x.Visibility != Visibility.Collapsed))
            {
                item.Visibility = Visibility.Collapsed;
            }
            // Only when the count is exactly 601 is the oldest line removed from the canvas.
            if (lineCanvas.Children.Count == 601)
            {
                lineCanvas.Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// A full-height light-gray vertical line whose Tag holds the hovered index.
        /// </summary>
        private Line GetHintLine(double xOffset, int index) {
            return new Line()
            {
                Y1 = 0,
                Y2 = DataArea.ActualHeight,
                X1 = xOffset,
                X2 = xOffset,
                Stroke = Brushes.LightGray,
                StrokeThickness = 2,
                Tag = index
            };
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // For example, with 10 px steps a cursor at x = 34 gives index 3 and a hint at x = 40,
            // the right end of that segment.
            var index = (int)(e.GetPosition(bkCanvas).X / _offsetX);
            var xOffset = (index + 1) * _offsetX;
            bkCanvas.Children.Clear();
            // The hint and selection apply only when an item exists at that index.
            if (VM.LineChartItems.Count > index) {
                bkCanvas.Children.Add(GetHintLine(xOffset, index));
                VM.UserSelectIndex(index);
                this.Cursor = Cursors.Hand;
            }            
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            bkCanvas.Children.Clear();
            // Leaving the chart clears the hint and restores the view model's display of the last
            // data.
            VM.AlwaysShowLastData();
        }
    }
}
