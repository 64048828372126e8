/*
 * Code-behind for a settings window: it takes its SettingsViewModel from the DataContext set in
 * XAML, forwards slider changes to it, and saves the configuration before the window closes.
 */
using IXVEVO.Omen.Core.UI.Common;
using OMENOverlay.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace OMENOverlay.Views
{
    public partial class Settings : Window
    {
        private SettingsViewModel vm;

        public Settings()
        {
            InitializeComponent();

            // This is null if the DataContext is not a SettingsViewModel, so the slider handlers
            // check it before use.
            vm = this.DataContext as SettingsViewModel;

            this.SourceInitialized += OnSourceInitialized;
        }

        private void OnSourceInitialized(object? sender, EventArgs e)
        {
        }

        public void ConfigMainVM(MainWindowViewModel mainVM)
        {
            vm._mainVM = mainVM;
        }

        private void Close_Window_Click(object sender, RoutedEventArgs e)
        {
            // Saving comes before closing so the final settings are written while the window still
            // exists.
            vm.SaveFinalConfigFile();

            Window? wd = Window.GetWindow(this);
            if (wd is not null)
            {
                wd.Close();
            }
        }

        // set combo box size
        private void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBlock? lbx = sender as TextBlock;

            // For a 100-wide label the hotkey combo box gets 327 - 100 - 36 = 191; labels wider
            // than 291 give a width of 0.
            cbx_Hotkey.Width = Math.Max(0, 327 - lbx!.ActualWidth - 36);
        }

        private void BackgroundTransparencySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (vm is not null)
            {
                vm.BackgroundTransparencyChange(e.NewValue);
            }
        }

        private void TextTransparencySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (vm is not null)
            {
                vm.TextTransparencyChange(e.NewValue);
            }
        }
    }
}
