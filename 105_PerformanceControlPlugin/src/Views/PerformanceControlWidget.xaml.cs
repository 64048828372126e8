/*
 * Code-behind for the widget control: it takes its view model from the DataContext set while
 * loading its XAML and forwards the host-facing calls to it. InitSystemMonitoring is the exception
 * and does nothing, and one click handler opens an application protocol link through the shell.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using PerformanceControlPlugin.ViewModels;

namespace PerformanceControlPlugin.Views
{
    /// <summary>
    /// PerformanceControlWidget.xaml 的互動邏輯
    /// </summary>
    public partial class PerformanceControlWidget : UserControl
    {
        #region private properties
        private PerformanceControlWidgetViewModel _vm;
        #endregion


        #region public Method
        public PerformanceControlWidget()
        {
            InitializeComponent();

            // After InitializeComponent the DataContext must already be this view model type; the
            // as cast yields null otherwise, and every forwarding method below uses _vm without a
            // check.
            if (_vm == null)
            {
                _vm = (this.DataContext as PerformanceControlWidgetViewModel);
            }
        }

        public void Close()
        {
            _vm.Close();
        }

        public void BackgroundTransparencyChanged(double transparency)
        {
            _vm.BackgroundTransparencyChanged(transparency);

        }
        public void TextTransparencyChanged(double transparency)
        {
            _vm.TextTransparencyChanged(transparency);
        }

        public void TextColorChanged(int r, int g, int b)
        {
            _vm.TextColorChanged(r, g, b);
        }

        public void InitSystemMonitoring()
        { 
            // no thing to do
        }

        public void WidgetStatusChanged()
        {
            _vm.WidgetStatusChanged();
        }

        public void UpdateConfig(Dictionary<string, bool> newConfig)
        {
            _vm.UpdateConfig(newConfig);

        }
        public void SaveConfig()
        {
            _vm.SaveConfig();

        }
        public Dictionary<string, bool> ReadConfig()
        {
            return _vm.ReadConfig();
        }

        private void OpenOGHLinkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute lets the shell resolve the custom URI scheme to whatever handler
                // is registered for it; any failure, such as no registered handler, is swallowed
                // so the click never throws.
                Process.Start(new ProcessStartInfo("omencommandcenter:performancecontrol") { UseShellExecute = true });
            }
            catch { }
        }

        #endregion
    }
}
