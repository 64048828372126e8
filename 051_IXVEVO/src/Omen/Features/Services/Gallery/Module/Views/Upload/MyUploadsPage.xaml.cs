/*
 * Code-behind for the My Uploads page. It accepts file drops and passes them to
 * MyUploadsViewModel, either as a batch or as the first file only, depending on the
 * multiple-upload feature toggle, and it shows the view model's loader while a drop is being
 * handled. Tab changes report analytics through the view model, except for the first qualifying
 * change, which is treated as the initial launch. The same toggle hides the crop control panel on
 * load when multiple upload is on. Mouse-wheel input moves the image scroll viewer directly.
 */
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;
using WpfToolkit.Controls;
using DragEventArgs = System.Windows.DragEventArgs;
using DataFormats = System.Windows.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for MyUploadsPage.xaml
    /// </summary>
    public partial class MyUploadsPage : UserControl
    {
        #region Local Attribute
        /// <summary>
        /// Stays true until the first TabControl selection change, so the selection made when the
        /// page first appears sends no analytics.
        /// </summary>
        private bool _firstTimeTabControllaunch = true;
        #endregion

        public MyUploadsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles drag and drop operation of drag and drop area.
        /// </summary>
        /// <param name="sender">drag drop area.</param>
        /// <param name="e">Parameter for drop event.</param>
        private void DropBox_DragOver(object sender, DragEventArgs e)
        {
            var view = this.DataContext as MyUploadsViewModel;
            // With no view model, the quota is treated as not exhausted.
            if (view != null && view.IsMaxUploadQuotaExausted)
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Handles drop operation of drag and drop area.
        /// </summary>
        /// <param name="sender">drag drop area.</param>
        /// <param name="e">Parameter for drop event.</param>
        private async void DropBox_Drop(object sender, DragEventArgs e)
        {
            var view = this.DataContext as MyUploadsViewModel;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (view != null)
                {
                    // The loader is shown before the quota check, so on the quota path below it
                    // stays visible.
                    view.BrowseLoaderVisibility = Visibility.Visible;
                }
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                MyUploadsViewModel vm = this.DataContext as MyUploadsViewModel;
                if (vm != null)
                {
                    // The drop is marked handled once a view model exists, including when the
                    // quota stops it.
                    e.Handled = true;
                    if (vm.IsMaxUploadQuotaExausted)
                    {
                        return;
                    }
                    // With multiple upload on, the whole array goes to the view model; otherwise
                    // only files[0] is used, so dropping three files uploads just the first.
                    if (FeatureToggle.Instance.ShouldEnableMultipleUpload())
                    {
                        await vm.DropMultipleImageCompleteExecute(files);
                        return;
                    }
                    vm.DropCompleteExecute(files[0]);
                }
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as lists, so only events
            // raised by a TabControl count.
            if (e.Source is TabControl)
            {
                var tabControl = e.Source as TabControl;
                var vm = this.DataContext as MyUploadsViewModel;
                // Example: the first event at load clears the flag and sends nothing; a later
                // switch to the third tab calls SubmitSelectedTabItemAnalytics(2).
                if (vm != null && tabControl.SelectedContent != null && !_firstTimeTabControllaunch)
                {
                    vm._navigatedPage = "MyUploadsPage";
                    vm.SubmitSelectedTabItemAnalytics(tabControl.SelectedIndex);
                }
                else
                {
                    if (vm != null)
                    {
                        vm._navigatedPage = "MyUploadsPage";
                        _firstTimeTabControllaunch = false;
                    }
                    else
                    {
                        // Even without a view model, the first event uses up the initial-launch
                        // skip.
                        _firstTimeTabControllaunch = false;
                    }
                }
            }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            GalleryScrollViewer scrollViewer = ImgScrollViewer;
            // Wheel-up gives a positive Delta, typically 120 per notch, so subtracting it moves
            // the offset 120 up; wheel-down moves it down.
            scrollViewer.ScrollToVerticalOffset(ImgScrollViewer.VerticalOffset - e.Delta);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The crop panel appears only in single-upload mode.
            CropControlPanel.Visibility = FeatureToggle.Instance.ShouldEnableMultipleUpload()? Visibility.Collapsed: Visibility.Visible;
        }
    }
}
