/*
 * Supports history chart views. It owns a background worker that can be started and cancelled, and
 * it builds diagonal gradient brushes from hex colors. It also handles mouse hover on chart lines:
 * it copies the hovered point's voltage, frequency and temperature into the real-time readouts and
 * highlights the line while IsMouseOverLine is true.
 */
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class BaseHistoryChartControlViewModel
    {
        /// <summary>
        /// Configured here only for progress reports and cancellation; StartMonitor and StopMonitor
        /// drive it.
        /// </summary>
        public BackgroundWorker MonitorWorker;
        protected bool _isMouseOverLine = false;
        public bool IsMouseOverLine { get { return _isMouseOverLine; } }
        public ObservableCollection<RealTimeStruct> RealTimeCollection { get; set; }
        public ObservableCollection<TestConfigStruct> HistoryCollection { get; set; }
        public BaseHistoryChartControlViewModel()
        {
            MonitorWorker = new System.ComponentModel.BackgroundWorker();
            MonitorWorker.WorkerReportsProgress = true;
            MonitorWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// RunWorkerAsync is skipped while the worker is busy, because calling it on a running
        /// BackgroundWorker throws.
        /// </summary>
        public void StartMonitor()
        {
            if (!MonitorWorker.IsBusy)
            {
                MonitorWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Only requests cancellation; the running work must check CancellationPending in order to
        /// stop.
        /// </summary>
        public void StopMonitor()
        {
            MonitorWorker.CancelAsync();
        }
        /// <summary>
        /// Builds a diagonal gradient from the top-left to the bottom-right corner. The hex strings
        /// go through ColorConverter, for example "#FF0000", and endOffset sets where the end color
        /// is fully reached.
        /// </summary>
        public LinearGradientBrush GetGradientBrushByHex(string startHex, string endHex, double endOffset = 1.0)
        {
            var startColor = (Color)ColorConverter.ConvertFromString(startHex);
            var endColor = (Color)ColorConverter.ConvertFromString(endHex);
            return new LinearGradientBrush
            {
                StartPoint = new System.Windows.Point(0, 0),
                EndPoint = new System.Windows.Point(1, 1),
                GradientStops = new GradientStopCollection()
                    {
                        new GradientStop
                        {
                            Color = startColor,
                            Offset = 0.0
                        },new GradientStop
                        {
                            Color = endColor,
                            Offset = endOffset
                        }
                    }
            };
        }
        /// <summary>
        /// The line's Tag must hold a TestConfigStruct. Its values are written into the readouts at
        /// indexes 2, 1 and 0, so the collection is expected to hold at least three entries.
        /// </summary>
        public void OnLineMouseEnter(object sender, MouseEventArgs e)
        {
            var line = sender as Line;
            var lineTag = line.Tag;
            if (lineTag == null)
            {
                return;
            }
            if (RealTimeCollection == null || RealTimeCollection.Count == 0)
            {
                return;
            }
            _isMouseOverLine = true;
            RealTimeCollection[2].ValueString.MenuName = ((TestConfigStruct)line.Tag).VoltageValue.ToString("0.00");
            RealTimeCollection[1].ValueString.MenuName = ((TestConfigStruct)line.Tag).FrequencyValue.ToString("0.00");
            RealTimeCollection[0].ValueString.MenuName = ((TestConfigStruct)line.Tag).TempratureValue.ToString();
            line.Cursor = System.Windows.Input.Cursors.Hand;
            line.Stroke = Brushes.White;
        }
        /// <summary>
        /// Undoes the hover state: it clears the flag, makes the line transparent again and
        /// restores the arrow cursor.
        /// </summary>
        public void OnLineMouseLeave(object sender, MouseEventArgs e)
        {
            _isMouseOverLine = false;
            (sender as Line).Stroke = Brushes.Transparent;
            (sender as Line).Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}
