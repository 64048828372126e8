/*
 * Code-behind that forwards each call from the plug-in to the view model held in its DataContext,
 * adding no logic beyond looking up that view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SystemVitals.ViewModels;

namespace SystemVitals.Views
{
    /// <summary>
    /// Interaction logic for SystemVitalsWidget.xaml
    /// </summary>
    public partial class SystemVitalsWidget : UserControl
    {
        /// <summary>
        /// Obtained with an as-cast, so it stays null if the DataContext is not a
        /// SystemVitalsWidgetViewModel.
        /// </summary>
        private SystemVitalsWidgetViewModel _vm;

        public SystemVitalsWidget()
        {
            InitializeComponent();
            // The lookup runs after InitializeComponent, so a DataContext declared in the markup
            // is already assigned.
            if (_vm == null) _vm = this.DataContext as SystemVitalsWidgetViewModel;
        }

        public void Close()
        {
            // Unlike the config methods below, this method and the other forwarders do not repeat
            // the DataContext lookup.
            _vm.Close();
        }

        public void BackgroundTransparencyChanged(double transparency) {
            _vm.BackgroundTransparencyChanged(transparency);
        }

        public void TextTransparencyChanged(double transparency) {
            _vm.TextTransparencyChanged(transparency);
        }

        public void TextColorChanged(int r, int g, int b) {
            _vm.TextColorChanged(r, g, b);
        }

        /// <summary>
        /// Returns localized resource strings directly, without going through the view model.
        /// </summary>
        public string Text_Title_SystemVitals() {
            return Properties.Resources.Text_Title_SystemVitals;
        }

        public string Text_Title_SystemVitals_Capital() {
            return Properties.Resources.Text_Title_SystemVitals_Capital;
        }

        public void InitSystemMonitoring() {
            _vm.InitSystemMonitoring();
        }

        public void WidgetStatusChanged() {
            _vm.WidgetStatusChanged();
        }

        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e) {


        }

        private void ChooseItemText_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            
        }

        private void ChooseItemText_SizeChanged(object sender, SizeChangedEventArgs e) {
            
        }

        public void UpdateConfig(Dictionary<string,bool> newConfig) {
            // Repeats the lookup in case the DataContext was assigned after construction.
            if (_vm == null) _vm = this.DataContext as SystemVitalsWidgetViewModel;
            _vm.UpdateConfig(newConfig);
        }

        public void SaveConfig() {
            if (_vm == null) _vm = this.DataContext as SystemVitalsWidgetViewModel;
            _vm.SaveConfig();
        }

        public Dictionary<string,bool> ReadConfig() {
            if (_vm == null) _vm = this.DataContext as SystemVitalsWidgetViewModel;
            return _vm.ReadConfig();
        }
    }
}
