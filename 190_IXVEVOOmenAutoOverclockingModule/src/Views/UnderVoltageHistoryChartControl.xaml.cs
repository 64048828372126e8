/*
 * Draws a scrolling history chart of frequency, temperature and voltage from a bound collection of
 * TestConfigStruct samples. Each sample becomes one line segment per metric on three canvases.
 * Segments are chained end to start and are one interval wide, where the interval is the chart
 * width divided by the sample count chosen in the scale combo box. A separate canvas of
 * transparent vertical lines, tagged with recent samples, routes mouse hover to the view model.
 * New samples arrive through collection change notifications, while load, resize and scale changes
 * recompute the interval and redraw.
 */
using IXVEVO.Omen.AutoOverclockingModule.ViewModels;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// Interaction logic for UnderVoltageHistoryChartControl.xaml
    /// </summary>
    public partial class UnderVoltageHistoryChartControl : UserControl
    {
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable),
                typeof(UnderVoltageHistoryChartControl), new PropertyMetadata(OnItemsSourcePropertyChanged));

        private static void OnItemsSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is UnderVoltageHistoryChartControl senderControl)
            {
                senderControl.OnItemsSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
            }
        }

        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Detaching from the old collection first stops a replaced source from drawing into
            // this chart; a source that is not observable is accepted but never triggers drawing.
            if (oldValue is INotifyCollectionChanged existingObservableCollection)
            {
                existingObservableCollection.CollectionChanged -= newValueINotifyCollectionChanged_CollectionChanged;
            };

            if (newValue is INotifyCollectionChanged newObservableCollection)
            {
                newObservableCollection.CollectionChanged += newValueINotifyCollectionChanged_CollectionChanged;
            }
        }

        private void newValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // BeginInvoke runs the drawing on the UI thread at Loaded priority, even when the
                // collection changes on another thread. Only NewItems[0] is drawn, so an Add
                // carrying several items adds one segment per metric, and nothing is drawn until
                // Grid_Loaded has set vm.
                case NotifyCollectionChangedAction.Add:
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() => { if (this.vm == null) return; DrawMonitorLinePoint((TestConfigStruct)e.NewItems[0]); UpdateBackgroundLineData(); }));
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Move:
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                        new Action(() => { var currentList = ItemsSource.Cast<TestConfigStruct>().ToList(); foreach (var itemToRemove in e.OldItems) currentList.Remove((TestConfigStruct)itemToRemove); }));
                    break;
            }
        }

        public UnderVoltageHistoryChartControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set once from the DataContext in Grid_Loaded; it supplies the brushes and the mouse
        /// handlers, so drawing depends on it.
        /// </summary>
        private UnderVoltageInfoControlViewModel vm;
        private int selectedScale = 60;
        private const double lineStorke = 4;
        /// <summary>
        /// Horizontal pixels per sample, the chart width divided by selectedScale; a 600-pixel
        /// chart at scale 60 gives 10-pixel segments.
        /// </summary>
        private double bkVInterval;

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not an UnderVoltageInfoControlViewModel, the method returns
            // before drawing or hooking SizeChanged, and a later Loaded tries again.
            if (vm == null)
            {
                vm = this.DataContext as UnderVoltageInfoControlViewModel;
                if (vm == null)
                {
                    return;
                }
            }
            this.selectedScale = this.GetComboxSelectScale(this.ScaleCombox.SelectedItem as ComboBoxItem);
            this.DrawBackGroundXYLine();
            // The full redraw is queued so it runs after this handler; DrawBackGroundXYLine has
            // already set bkVInterval synchronously, and the redraw needs that value.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
           {
               this.DrawAtSizeChange();
           }), System.Array.Empty<object>());
            SizeChanged += Grid_SizeChanged;
        }

        private void Grid_Unloaded(object sender, RoutedEventArgs e)
        {
            SizeChanged -= Grid_SizeChanged;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            selectedScale = this.GetComboxSelectScale(this.ScaleCombox.SelectedItem as ComboBoxItem);
            DrawBackGroundXYLine();
            DrawAtSizeChange();
        }

        /// <summary>
        /// Clears the three metric canvases and replays every sample in ItemsSource at the current
        /// interval. Each replayed sample runs the same scrolling trim as a live one, so only the
        /// last selectedScale segments stay visible.
        /// </summary>
        private void DrawAtSizeChange()
        {
            this.frequencyCanvas.Children.Clear();
            this.tempratureCanvas.Children.Clear();
            this.voltageCanvas.Children.Clear();
            foreach (var item in this.ItemsSource.Cast<TestConfigStruct>().ToList())
            {
                this.DrawFrequencyLine((double)item.FrequencyValue);

                this.DrawVoltageLine((double)item.VoltageValue);

                this.DrawTempratureLine((int)item.TempratureValue);
            }
        }

        private void UpdateBackgroundLineData()
        {
            var testResultList = this.ItemsSource.Cast<TestConfigStruct>().ToList();
            var pararList = new List<TestConfigStruct>();
            // Keeps the newest selectedScale samples, the ones whose segments are visible; 75
            // samples at scale 60 keep indices 15 to 74.
            if (testResultList.Count > selectedScale)
            {
                pararList.AddRange(testResultList.GetRange(testResultList.Count - selectedScale, selectedScale));
            }
            else
            {
                pararList.AddRange(testResultList);
            }

            UpdateDataIntoBackgroundLine(pararList);
        }

        private void UpdateDataIntoBackgroundLine(List<TestConfigStruct> newlist)
        {
            var linelist = this.bkCanvas.Children.Cast<UIElement>().ToList();
            // Background lines are added through the dispatcher, so this list can still be empty,
            // and it stays empty while the chart width is zero.
            if (linelist.Count == 0)
            {
                return;
            }

            for (int i = 0; i < newlist.Count; i++)
            {
                // Sample i tags background line i + 1, the line at the right end of its segment;
                // the line at x = 0 and the newest sample get no tag.
                if (i < newlist.Count - 1)
                {
                    (linelist[i + 1] as System.Windows.Shapes.Line).Tag = newlist[i];
                }
            }

            // Once the window is full, each new sample shifts every tag by one line, so the line
            // under the pointer goes to the view model's enter handler again with its new tag.
            if (newlist.Count == this.selectedScale && this.vm.IsMouseOverLine)
            {
                UIElement selectedLine = linelist.FirstOrDefault(x => x.IsMouseOver);
                if (selectedLine != null)
                {
                    this.vm.OnLineMouseEnter(selectedLine, null);
                }
            }
        }

        private void DrawBackGroundXYLine()
        {
            this.bkVInterval = this.chartGrid.ActualWidth / this.selectedScale;
            this.bkCanvas.Children.Clear();
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!(this.bkVInterval > 0))
                {
                    return;
                }
                // Adds a transparent 2-pixel hit line at each interval from x = 0 until one would
                // lie past the canvas width. At 10 pixels on a 600-pixel canvas that makes 61
                // lines.
                for (int i = 0; ; i++)
                {
                    var bgYLine = new Line();
                    bgYLine.Y1 = 0;
                    bgYLine.Y2 = this.chartGrid.ActualHeight;
                    bgYLine.X1 = (i) * this.bkVInterval;
                    bgYLine.X2 = (i) * this.bkVInterval;
                    bgYLine.Stroke = Brushes.Transparent;
                    bgYLine.StrokeThickness = 2;
                    bgYLine.MouseEnter += this.vm.OnLineMouseEnter;
                    bgYLine.MouseLeave += this.vm.OnLineMouseLeave;

                    if (bgYLine.X2 > this.bkCanvas.ActualWidth)
                    {
                        break;
                    }
                    this.bkCanvas.Children.Add(bgYLine);
                }

            }), System.Array.Empty<object>());


        }

        private void DrawMonitorLinePoint(TestConfigStruct data)
        {
            DrawFrequencyLine((double)data.FrequencyValue);

            DrawTempratureLine((int)data.TempratureValue);

            DrawVoltageLine((double)data.VoltageValue);
        }

        private void DrawLineInCanvas(double inputValue, double aPoint, Canvas inputCanva, LinearGradientBrush lineColor)
        {
            // The first segment on a canvas starts at the bottom-left corner, and each later one
            // starts where the last child ends, which requires the canvas to hold only Line
            // elements.
            double startY = this.chartGrid.ActualHeight;
            double startX = 0;
            if (inputCanva.Children.Count > 0)
            {
                var firstLine = inputCanva.Children.Cast<System.Windows.Shapes.Line>().ToList().Last();
                startY = firstLine.Y2;
                startX = firstLine.X2;
            }

            // Y grows downward, so the scaled value is subtracted from the chart height:
            // inputValue 45 with aPoint 3 on a 300-pixel chart ends the segment at y = 165.
            System.Windows.Shapes.Line line = new System.Windows.Shapes.Line()
            {
                Stroke = lineColor,
                StrokeThickness = lineStorke,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round,
                X1 = startX,
                X2 = startX + this.bkVInterval,
                Y1 = startY,
                Y2 = this.chartGrid.ActualHeight - (inputValue * aPoint)
            };
            inputCanva.Children.Add(line);
            if (inputCanva.Children.Count > selectedScale)
            {
                NormoralnizeCanvas(this.selectedScale, inputCanva);
            }
        }

        private void DrawFrequencyLine(double data)
        {
            // Frequency times 10, over one hundredth of the height, puts 10.0 at the top of the
            // chart; 4.5 becomes 45 and ends 45% up.
            var originalValue = data * 10;
            var imageHeight = this.chartGrid.ActualHeight / 100;
            DrawLineInCanvas(originalValue, imageHeight, this.frequencyCanvas, vm.GetGradientBrushByHex("#0fd3fa", "#0f84fa"));
        }

        private void DrawTempratureLine(int tempratureValue)
        {
            // Temperature maps directly to a percentage of the height, so 100 reaches the top.
            double imageHeight = this.chartGrid.ActualHeight / 100;
            DrawLineInCanvas(tempratureValue, imageHeight, this.tempratureCanvas, vm.GetGradientBrushByHex("#bf80ff", "#a044ff"));
        }

        private void DrawVoltageLine(double voltage)
        {
            // Voltage times 10, over one fiftieth of the height, puts 5.0 at the top; 1.2 becomes
            // 12 and ends 24% up.
            var originalValue = voltage * 10;
            double imageHeight = this.chartGrid.ActualHeight / 50;
            DrawLineInCanvas(originalValue, imageHeight, this.voltageCanvas, vm.GetGradientBrushByHex("#fcb316", "#ee212e"));
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox).Items.Count < 4)
                return;
            selectedScale = this.GetComboxSelectScale(e.AddedItems[0] as ComboBoxItem);
            DrawBackGroundXYLine();
            // Existing segments are re-laid out in place rather than rebuilt from ItemsSource, so
            // only the segments each canvas still holds can be shown at the new scale.
            this.DrawAtComboxChange(selectedScale, this.frequencyCanvas);
            this.DrawAtComboxChange(selectedScale, this.voltageCanvas);
            this.DrawAtComboxChange(selectedScale, this.tempratureCanvas);
        }

        private void DrawAtComboxChange(int scale, Canvas reCanvas)
        {
            var list = reCanvas.Children.Cast<UIElement>().ToList();
            foreach (UIElement line in list)
            {
                line.Visibility = Visibility.Collapsed;
            }

            var pararList = new List<UIElement>();

            if (reCanvas.Children.Count > scale)
            {
                pararList.AddRange(list.GetRange(list.Count - scale, scale));
            }
            else
            {
                pararList.AddRange(list);
            }

            DrawNewScaleLine(pararList);
        }

        private void DrawNewScaleLine(List<UIElement> newList)
        {
            // Segments are chained from x = 0, each starting at the previous one's X2; at a
            // 2-pixel interval they span 0-2, 2-4 and so on, with their Y values unchanged.
            double startX = 0;
            for (int i = 0; i < newList.Count; i++)
            {
                if (i > 0)
                {
                    startX = (newList[i - 1] as System.Windows.Shapes.Line).X2;
                }
                (newList[i] as System.Windows.Shapes.Line).X1 = startX;
                (newList[i] as System.Windows.Shapes.Line).X2 = startX + this.bkVInterval;
                (newList[i] as System.Windows.Shapes.Line).Visibility = Visibility.Visible;
            }
        }


        private int GetComboxSelectScale(ComboBoxItem cbxItem)
        {
            // The first space-separated word of the content is parsed and multiplied by 60, so
            // content starting with "10" gives 600 samples; a first word that is not a number
            // makes int.Parse throw.
            return int.Parse(cbxItem.Content.ToString().Split(' ')[0]) * 60;
        }

        private void NormoralnizeCanvas(int selectScale, Canvas reCanvas)
        {
            var canvaList = reCanvas.Children.Cast<UIElement>().ToList();
            // The oldest Count - selectScale segments are the ones pushed out of view; at scale 60
            // with 61 children, only the first one is.
            var pararList = canvaList.GetRange(0, (canvaList.Count - selectScale));
            foreach (System.Windows.Shapes.Line line in canvaList)
            {
                line.X1 -= this.bkVInterval;
                line.X2 -= this.bkVInterval;
            }

            foreach (System.Windows.Shapes.Line collapsedLine in pararList.Where(x => x.Visibility != Visibility.Collapsed))
            {
                collapsedLine.Visibility = Visibility.Collapsed;
            }

            // Normalization runs after every add past the scale, so once the count reaches 601 the
            // oldest segment is removed and the canvas settles at 600.
            if (reCanvas.Children.Count == 601)
            {
                reCanvas.Children.RemoveAt(0);
            }
        }
    }
}
