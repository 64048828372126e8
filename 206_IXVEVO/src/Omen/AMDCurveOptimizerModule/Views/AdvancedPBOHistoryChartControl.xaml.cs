/*
 * Draws a scrolling history chart of frequency, temperature and voltage from an ItemsSource of
 * TestConfigStruct items, with one line segment per sample on each of three canvases. A background
 * canvas holds transparent vertical hit lines that pass mouse enter and leave to the view model.
 * The visible window is selectedScale samples, taken from the scale combo box, and each sample is
 * bkVInterval pixels wide. Each added item appends one segment per series and retags the hit
 * lines. Load, resize and scale changes rebuild the hit lines and re-lay the segments.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Views
{
    /// <summary>
    /// Interaction logic for AdvancedPBOHistoryChartControl.xaml
    /// </summary>
    public partial class AdvancedPBOHistoryChartControl : UserControl
    {
        public AdvancedPBOHistoryChartControl()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ItemsSourceProperty =
          DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable),
          typeof(AdvancedPBOHistoryChartControl),
          new PropertyMetadata(OnItemsSourcePropertyChanged));


        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Static callback for the dependency property; it hands the old and new collections to the
        /// instance method.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject sender,
          DependencyPropertyChangedEventArgs e)
        {
            (sender as AdvancedPBOHistoryChartControl)?.OnItemsSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
        }

        /// <summary>
        /// Moves the change subscription from the old collection to the new one, so only the
        /// current source drives drawing. Items already in the new source are not drawn here;
        /// DrawAtSizeChange draws them on load or resize.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldINotifyCollectionChanged)
            {
                oldINotifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler(newValueINotifyCollectionChanged_CollectionChanged);
            }

            if (newValue is INotifyCollectionChanged newValueINotifyCollectionChanged)
            {
                newValueINotifyCollectionChanged.CollectionChanged += new NotifyCollectionChangedEventHandler(newValueINotifyCollectionChanged_CollectionChanged);
            }
        }

        private void newValueINotifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Queued at Loaded priority, and only the first new item is drawn, so each Add is
                // expected to carry one TestConfigStruct. Adds that arrive before Grid_Loaded has
                // found the view model are dropped.
                case NotifyCollectionChangedAction.Add:
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        if (vm == null) return;
                        TestConfigStruct data = (TestConfigStruct)e.NewItems[0];
                        DrawMonitorLinePoint(data);
                        UpdateBackgroundLineData();
                    }));
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Move:

                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        List<TestConfigStruct> gestlist = ItemsSource.Cast<TestConfigStruct>().ToList();
                        foreach (TestConfigStruct datadelete in e.OldItems)
                        {
                            gestlist.Remove(datadelete);
                        }
                    }));
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    break;

                default:
                    break;


            }
        }
        /// <summary>
        /// Stroke thickness, in pixels, of every series segment.
        /// </summary>
        const double lineStorke = 4;
        /// <summary>
        /// Pixel width of one sample: chart width divided by selectedScale, so a 600-pixel chart at
        /// scale 60 gives 10.
        /// </summary>
        double bkVInterval;
        private BaseHistoryChartControlViewModel vm;
        /// <summary>
        /// Takes the view model from DataContext only once. If there is none, nothing is drawn and
        /// SizeChanged is not subscribed, so the chart stays empty until a later load finds one.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            if (vm == null)
            {
                vm = this.DataContext as BaseHistoryChartControlViewModel;
                if (vm == null)
                {
                    return;
                }
            }
            selectedScale = GetComboxSelectScale(ScaleCombox.SelectedItem as ComboBoxItem);
            DrawBackGroundXYLine();
            // The redraw is queued so it runs after this handler returns, once the queued
            // background-line build is ahead of it.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DrawAtSizeChange();
            }));
            this.SizeChanged += Grid_SizeChanged;
        }

        private void Grid_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged -= Grid_SizeChanged;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            selectedScale = GetComboxSelectScale(ScaleCombox.SelectedItem as ComboBoxItem);
            DrawBackGroundXYLine();
            DrawAtSizeChange();
        }

        /// <summary>
        /// Clears all three series and redraws every item in ItemsSource with the current interval.
        /// DrawLineInCanvas then trims each series back to the visible window.
        /// </summary>
        private void DrawAtSizeChange()
        {
            frequencyCanvas.Children.Clear();
            tempratureCanvas.Children.Clear();
            voltageCanvas.Children.Clear();
            List<TestConfigStruct> list = ItemsSource.Cast<TestConfigStruct>().ToList();
            foreach (TestConfigStruct datadelete in list)
            {
                DrawFrequencyLine((double)datadelete.FrequencyValue);
                DrawVoltageLine((double)datadelete.VoltageValue);
                DrawTempratureLine((int)datadelete.TempratureValue);
            }
        }

        /// <summary>
        /// Takes the last selectedScale items, for example items 15 to 74 of 75 at scale 60, or all
        /// of them when there are fewer.
        /// </summary>
        private void UpdateBackgroundLineData()
        {
            List<TestConfigStruct> gestlist = ItemsSource.Cast<TestConfigStruct>().ToList();
            List<TestConfigStruct> list = new List<TestConfigStruct>();
            if (gestlist.Count > selectedScale)
            {
                list.AddRange(gestlist.GetRange(gestlist.Count - selectedScale, selectedScale));
            }
            else
            {
                list.AddRange(gestlist);
            }
            UpdateDataIntoBackgroundLine(list);
        }

        /// <summary>
        /// Hit line i+1 carries sample i, so hovering a line lets the view model read the sample in
        /// its Tag.
        /// </summary>
        private void UpdateDataIntoBackgroundLine(List<TestConfigStruct> newlist)
        {
            var list = bkCanvas.Children.Cast<UIElement>().ToList();;
            if (list.Count == 0)
            {
                return;
            }
            for (int i = 0; i < newlist.Count; i++)
            {
                if (i < newlist.Count - 1)
                {
                    ((list[i + 1] as Line)!).Tag = newlist[i];
                }
            }

            // Once the window is full, the data under a stationary cursor has shifted, so the
            // enter handler is raised again for the hovered line with null event args to refresh
            // what it shows.
            if (newlist.Count == selectedScale && vm!.IsMouseOverLine)
            {
                UIElement theMouseOverLine = list.FirstOrDefault(x => x.IsMouseOver);
                if (theMouseOverLine != null)
                { 
                    vm!.OnLineMouseEnter(theMouseOverLine, null); 
                }
            }

        }


        /// <summary>
        /// Builds the transparent hit lines one interval apart, starting at x = 0, until a line
        /// would pass the canvas width. A 600-pixel canvas with an interval of 10 gets 61 lines, at
        /// x = 0 through 600.
        /// </summary>
        private void DrawBackGroundXYLine()
        {
            bkVInterval = chartGrid.ActualWidth / selectedScale;
            bkCanvas.Children.Clear();
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Before layout the width is 0, so the interval is 0 and no lines are built.
                if (!(bkVInterval > 0))
                {
                    return;
                }
                int i = 0;
                while (true)
                {
                    Line bgYLine = new Line();
                    bgYLine.Y1 = 0;
                    bgYLine.Y2 = chartGrid.ActualHeight;
                    bgYLine.X1 = i * bkVInterval;
                    bgYLine.X2 = i * bkVInterval;
                    bgYLine.Stroke = Brushes.Transparent;
                    bgYLine.StrokeThickness = 2;
                    bgYLine.MouseEnter += vm!.OnLineMouseEnter;
                    bgYLine.MouseLeave += vm!.OnLineMouseLeave;

                    if (bgYLine.X2 > bkCanvas.ActualWidth)
                    {
                        break;
                    }

                    bkCanvas.Children.Add(bgYLine);
                    i++;
                }
            }));
        }

        private void DrawMonitorLinePoint(TestConfigStruct data)
        {
            DrawFrequencyLine((double)data.FrequencyValue);
            DrawTempratureLine((int)data.TempratureValue);
            DrawVoltageLine((double)data.VoltageValue);
        }


        /// <summary>
        /// Each new segment starts where the last segment of that canvas ended, or at x = 0 on the
        /// bottom edge for the first one. It spans one interval, and its end height is measured
        /// down from the top as the chart height minus inputValue times aPoint.
        /// </summary>
        private void DrawLineInCanvas(double inputValue,double aPoint, Canvas inputCanva, LinearGradientBrush lineColor)
        {
            double lastestLineY2 = chartGrid.ActualHeight;
            double lastestLineX2 = 0;
            if (inputCanva.Children.Count > 0)
            {
                Line laststLine = inputCanva.Children.Cast<Line>().ToList().Last();
                lastestLineY2 = laststLine.Y2;
                lastestLineX2 = laststLine.X2;
            }
            Line line = new Line();
            line.Stroke = lineColor;
            line.StrokeThickness = lineStorke;
            line.StrokeStartLineCap = PenLineCap.Round;
            line.StrokeEndLineCap = PenLineCap.Round;

            line.X1 = lastestLineX2;
            line.X2 = lastestLineX2 + bkVInterval; ;
            line.Y1 = lastestLineY2;
            line.Y2 = chartGrid.ActualHeight - inputValue * aPoint;
            inputCanva.Children.Add(line);
            // Past the window size, the whole series slides left by one interval.
            if (inputCanva.Children.Count > selectedScale)
            {
                NormoralnizeCanvas(selectedScale, inputCanva);
            }
        }

        /// <summary>
        /// Frequency is scaled by 10 and then by 1% of the height, so a value of 10 reaches the top
        /// edge. At a height of 200, a value of 4.5 ends at y = 200 − 45 × 2 = 110.
        /// </summary>
        private void DrawFrequencyLine(double data)
        {
            double yValue = data * 10;
            double aPoint = chartGrid.ActualHeight / 100;
            DrawLineInCanvas(yValue, aPoint, frequencyCanvas, vm!.GetGradientBrushByHex("#0fd3fa", "#0f84fa"));
        }

        /// <summary>
        /// Temperature uses 1% of the height per unit, so 100 reaches the top edge. At a height of
        /// 200, a value of 80 ends at y = 40.
        /// </summary>
        private void DrawTempratureLine(int tempratureValue)
        {
            double aPoint = chartGrid.ActualHeight / 100;
            DrawLineInCanvas(tempratureValue, aPoint, tempratureCanvas, vm!.GetGradientBrushByHex("#bf80ff", "#a044ff"));
        }

        /// <summary>
        /// Voltage is scaled by 10 and then by 2% of the height, so a value of 5 reaches the top
        /// edge. At a height of 200, a value of 1.2 ends at y = 200 − 12 × 4 = 152.
        /// </summary>
        private void DrawVoltageLine(double voltage)
        {
            double yValue = voltage * 10;
            double aPoint = chartGrid.ActualHeight / 50;
            DrawLineInCanvas(yValue, aPoint, voltageCanvas, vm!.GetGradientBrushByHex("#fcb316", "#ee212e"));
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While the box holds fewer than four items, a selection change leaves the scale and
            // the drawing as they are.
            if ((sender as ComboBox)!.Items.Count<4)
            {
                return;
            }
            selectedScale = GetComboxSelectScale(e.AddedItems[0] as ComboBoxItem);
            // The background lines must be rebuilt first, because that call recomputes bkVInterval
            // for the new scale. The segments below are then laid out with it.
            DrawBackGroundXYLine();
            DrawAtComboxChange(selectedScale, frequencyCanvas);
            DrawAtComboxChange(selectedScale, voltageCanvas);
            DrawAtComboxChange(selectedScale, tempratureCanvas);
        }

        /// <summary>
        /// Hides every segment, including ones hidden earlier, and shows again only the newest
        /// scale segments. A larger scale can therefore bring back history that had been collapsed
        /// but not removed.
        /// </summary>
        private void DrawAtComboxChange(int scale, Canvas reCanvas)
        {

            List<UIElement> listLines = reCanvas.Children.Cast<UIElement>().ToList();
            foreach (var uIElement in listLines)
            {
                uIElement.Visibility = Visibility.Collapsed;
            }
            List<UIElement> newList = new List<UIElement>();

            if (reCanvas.Children.Count > scale)
            {
                newList.AddRange(listLines.GetRange(listLines.Count - scale, scale));
            }
            else
            {
                newList.AddRange(listLines);
            }

            DrawNewScaleLine(newList);
        }

        /// <summary>
        /// Lays the kept segments end to end from x = 0 with the current interval. Their heights
        /// are left unchanged.
        /// </summary>
        private void DrawNewScaleLine(List<UIElement> newList)
        {
            double lastLineX2Value = 0;
            for (int i = 0; i < newList.Count; i++)
            {
                if (i > 0)
                {
                    lastLineX2Value = (newList[i - 1] as Line)!.X2;
                }
                (newList[i] as Line)!.X1 = lastLineX2Value;
                (newList[i] as Line)!.X2 = lastLineX2Value + bkVInterval;
                (newList[i] as Line)!.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// The number before the first space in the item's text, times 60, so text starting with
        /// "10 " gives 600. The result is the window size in samples.
        /// </summary>
        private int GetComboxSelectScale(ComboBoxItem cbxItem)
        {
            int scalevalue;
            scalevalue = int.Parse(cbxItem!.Content.ToString()!.Split(' ')[0]) * 60;
            return scalevalue;
        }


        /// <summary>
        /// Shifts every segment left by one interval and collapses the oldest ones beyond the
        /// window. The collapsed segments stay in the canvas so a scale change can show them again.
        /// </summary>
        private void NormoralnizeCanvas(int selectScale, Canvas reCanvas)
        {
            var list = reCanvas.Children.Cast<UIElement>().ToList();
            var toRemove = list.GetRange(0, list.Count - selectScale);
            foreach (UIElement item in list)
            {
                (item as Line)!.X1 = (item as Line)!.X1 - bkVInterval;
                (item as Line)!.X2 = (item as Line)!.X2 - bkVInterval;
            }
            foreach (UIElement item in toRemove.Where(x=> x.Visibility!= Visibility.Collapsed))
            {
                item.Visibility = Visibility.Collapsed;
            }
            // A segment is removed from the canvas only when the count reaches 601, and then just
            // the oldest one per call. Below that count, old segments are only hidden.
            if (reCanvas.Children.Count == 601)
            {
                reCanvas.Children.RemoveAt(0);
            }
        }

        /// <summary>
        /// Starts at 60 samples until the combo box selection is read on load.
        /// </summary>
        private int selectedScale = 60;

    }
}
