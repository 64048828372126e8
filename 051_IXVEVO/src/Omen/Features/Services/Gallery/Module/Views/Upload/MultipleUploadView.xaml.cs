/*
 * Code-behind for the multiple-image upload form. It shows or hides the tag list and focuses the
 * title and game-name text boxes based on where the user clicks, and it controls two tooltips and
 * a game-name suggestion popup. Dropped files go to MultipleUploadViewModel. Clicks are watched in
 * two places: a MouseUp handler on the view itself handles the tag list and focus, and handlers on
 * the application's main window close the popup and choose which tooltip to show. The main-window
 * handlers are attached in the constructor and on Loaded, and detached on Unloaded. Once a
 * MultipleUploadViewModel becomes the DataContext, its IsClickedSubmit changes and its OnHidden
 * event also drive the view.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using System;
using System.Windows;
using System.Windows.Input;
using static System.ComponentModel.TypeConverter;
using UserControl = System.Windows.Controls.UserControl;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using Point = System.Windows.Point;
using DragEventArgs = System.Windows.DragEventArgs;
using DataFormats = System.Windows.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;
using Application = System.Windows.Application;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using TextChangedEventArgs = System.Windows.Controls.TextChangedEventArgs;
using Image = System.Windows.Controls.Image;
using TabControl = System.Windows.Controls.TabControl;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;
using Button = System.Windows.Controls.Button;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for MultipleUploadView.xaml
    /// </summary>
    public partial class MultipleUploadView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for ImageTagDataTemplateSelector; the constructor fills it once.
        /// </summary>
        private ImageTagDataTemplateSelector _imageTagDataTemplateSelector;

        /// <summary>
        /// In the code shown, only the ImageTagDataTemplateSelector setter raises this.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the comment list data template selector.
        /// </summary>
        /// <value>The data template selector.</value>
        public ImageTagDataTemplateSelector ImageTagDataTemplateSelector
        {
            get => _imageTagDataTemplateSelector;
            set
            {

                // Assigning the same instance raises no change notification.
                if (_imageTagDataTemplateSelector != value)
                {
                    _imageTagDataTemplateSelector = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageTagDataTemplateSelector)));
                }
            }
        }

        /// <summary>
        /// MultipleUploadView constructor
        /// </summary>
        public MultipleUploadView()
        {
            this.InitializeComponent();
            // Fires each time the DataContext is set, so view-model wiring happens when the view
            // model arrives, not here.
            DataContextChanged += MultipleUploadView_DataContextChanged;
            // below handlers focus on texboxes when adjecent parent is clicked to improve user experience
            Application.Current.MainWindow.AddHandler(MouseUpEvent, new MouseButtonEventHandler(OnRootMouseDown), true);
            // These handlers are on the main window, so they fire for clicks anywhere in the
            // window. They are removed when the view unloads and added again when it loads.
            // Passing true also delivers events that inner controls already marked handled.
            Application.Current.MainWindow.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(TextBox_MouseLeftButtonUp), true);
            Loaded += MultipleUploadView_Loaded;
            Unloaded += MultipleUploadView_Unloaded;
            // Attached to the view itself, not the main window, so it only sees clicks inside this
            // view, including ones that inner controls have already handled.
            this.AddHandler(MouseUpEvent, new MouseButtonEventHandler(MyUploadNewPage_MouseDown), true);
        
            // This must come after InitializeComponent, because the templates are read from
            // resources that the XAML loads. The as casts leave a template null if a key holds
            // something other than a DataTemplate.
            ImageTagDataTemplateSelector = new ImageTagDataTemplateSelector();
            ImageTagDataTemplateSelector.ImageTagDataTemplate = this.Resources["TagItemTemplate"] as DataTemplate;
            ImageTagDataTemplateSelector.ExpandButtonTemplate = this.Resources["ExpandButtonTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Gets triggered on datacontext change, subscribing to viewmodels actions
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void MultipleUploadView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a MultipleUploadViewModel is wired up; any other DataContext is ignored.
            if (this.DataContext is MultipleUploadViewModel viewModel)
            {
                viewModel.PropertyChanged += MultipleUploadView_PropertyChanged;
                viewModel.OnHidden += () => HideToolTips();
            }
        }

        private void MultipleUploadView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = sender as MultipleUploadViewModel;
            // Only IsClickedSubmit matters here. For example, when it turns true, AllowDrop on
            // GridDrag becomes false, so files can no longer be dropped after submitting.
            if(e.PropertyName == "IsClickedSubmit")
            {
              GridDrag.AllowDrop = !viewModel.IsClickedSubmit;
            }
        }

        /// <summary>
        /// Each test converts the click into the element's own coordinates with GetPosition and
        /// checks it lies within 0..ActualWidth and 0..ActualHeight. For example, a click at (40,
        /// 12) against a 200×30 SelectTag counts as inside, so the tag list shows.
        /// </summary>
        public void MyUploadNewPage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //Hide Tag grid
            Point mousePositionSelectTag = e.GetPosition(SelectTag);
            // Clicks inside the open tag list keep it visible, so picking a tag does not close it.
            Point mousePositionButtonTag = e.GetPosition(GridTagList);

            if (mousePositionSelectTag.X >= 0 &&
                mousePositionSelectTag.Y >= 0 &&
                mousePositionSelectTag.X <= SelectTag.ActualWidth &&
                mousePositionSelectTag.Y <= SelectTag.ActualHeight)
            {
                GridTagList.Visibility = Visibility.Visible;
            }
            else if (mousePositionButtonTag.X > 0 &&
                mousePositionButtonTag.Y > 0 &&
                mousePositionButtonTag.X <= GridTagList.ActualWidth &&
                mousePositionButtonTag.Y <= GridTagList.ActualHeight)
            {
                GridTagList.Visibility = Visibility.Visible;
            }
            else
            {
                // Any click outside both areas hides the list; Hidden keeps its layout space,
                // unlike Collapsed.
                GridTagList.Visibility = Visibility.Hidden;
            }

            Point mousePositionTitle = e.GetPosition(TitleBorder);

            if (mousePositionTitle.X >= 0 &&
                mousePositionTitle.Y >= 0 &&
                mousePositionTitle.X <= TitleBorder.ActualWidth &&
                mousePositionTitle.Y <= TitleBorder.ActualHeight)
            {
                wallpaperTitleText.Focus();
            }
            Point autoPosition = e.GetPosition(autoTextBoxBorder);
            if (autoPosition.X >= 0 &&
                autoPosition.Y >= 0 &&
                autoPosition.X <= autoTextBoxBorder.ActualWidth &&
                autoPosition.Y <= autoTextBoxBorder.ActualHeight)
            {
                autoTextBox.Focus();
            }
        }

        /// <summary>
        /// Closes the game name popup when the main window is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRootMouseDown(Object sender, MouseButtonEventArgs e)
        {
            // Runs on every mouse up anywhere in the main window.
            PopupGameName.IsOpen = false;
        }

        private void MultipleUploadView_Loaded(object sender, RoutedEventArgs e)
        {
            var mainWindow = Application.Current.MainWindow;
            // Removing before adding keeps a single copy of each handler, because the constructor
            // already attached them and Loaded can fire more than once. A new delegate with the
            // same target and method compares equal, so removal finds the earlier one.
            mainWindow.RemoveHandler(MouseUpEvent, new MouseButtonEventHandler(OnRootMouseDown));
            mainWindow.RemoveHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(TextBox_MouseLeftButtonUp));
            mainWindow.AddHandler(MouseUpEvent, new MouseButtonEventHandler(OnRootMouseDown), true);
            mainWindow.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(TextBox_MouseLeftButtonUp), true);
        }

        private void MultipleUploadView_Unloaded(object sender, RoutedEventArgs e)
        {
            // During shutdown the application or its main window may already be gone, so there is
            // nothing to detach.
            var mainWindow = Application.Current?.MainWindow;
            if (mainWindow == null)
            {
                return;
            }
            mainWindow.RemoveHandler(MouseUpEvent, new MouseButtonEventHandler(OnRootMouseDown));
            mainWindow.RemoveHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(TextBox_MouseLeftButtonUp));
        }

        private void TextBox_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            // This handler lives on the main window, so it also fires while this view is not
            // shown; those clicks are ignored.
            if(this.Visibility != Visibility.Visible)
            {
                return;
            }
            // The click target is matched by its XAML Name. If the original source is not a
            // FrameworkElement, both tooltips stay as they are.
            if (e.OriginalSource is FrameworkElement fe)
            {
                if (fe.Name == "wallpaperTitleText" || fe.Name == "WallpaperTitleToolTip")
                {
                    ShowTitleToolTips();
                    return;
                }
                if (fe.Name == "autoTextBox" || fe.Name == "GameTitleToolTip")
                {
                    ShowGameNameToolTips();
                    // Every click that opens the game tooltip logs one analytics event with a new
                    // GUID as its id and a value of 0.
                    AnalyticsLocator.AnalyticsService.TrackEvent(System.Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.PictureUpload.ToString(), AnalyticsEventActionNames.Click.ToString(), AnalyticsEventLabelNames.ApplicationGameToolTip.ToString(), 0, false);
                    return;
                }
                // A click on any other named or unnamed FrameworkElement closes both tooltips.
                HideToolTips();
            }
        }

        private void TagItemClick(object sender, RoutedEventArgs e)
        {
            // Marking Click handled stops it from bubbling to ancestor Click handlers.
            e.Handled = true;
        }

        private void ExpandButtonClick(object sender, RoutedEventArgs e)
        {
            // The expand button only ever reveals the full tag list; hiding it is left to
            // MyUploadNewPage_MouseDown.
            GridTagList.Visibility = Visibility.Visible;
        }

        private void WallpaperTitleToolTip_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        private void WallpaperTitleText_SpacebarHandler(object sender, KeyEventArgs e)
        {
            // This blocks a leading space. For example, Space in an empty title is swallowed, but
            // a space after "A" is typed normally.
            if (e.Key == Key.Space && wallpaperTitleText.Text.Length == 0)
            {
                e.Handled = true;
            }
        }

        private void AutoTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The popup opens only once at least two characters are typed and they differ from the
            // chosen game. For example, with "Foo" selected, typing "Fo" reopens the suggestions.
            if (!string.IsNullOrEmpty(autoTextBox.Text) && autoTextBox.Text.Length > 1)
            {
                if (DataContext is MultipleUploadViewModel vm)
                {
                    if (vm.SelectedGame == null)
                    {
                        PopupGameName.IsOpen = true;
                    }
                    else if (vm.SelectedGame != null && vm.SelectedGame.Title != autoTextBox.Text)
                    {
                        PopupGameName.IsOpen = true;
                    }

                }
            }
        }

        /// <summary>
        ///  Sends Analytics event with category, action, label and value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Event Arguments</param>
        private void GameNameToolTip_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Sends the same analytics arguments as a click on the game tooltip, so hover and
            // click are logged identically.
            AnalyticsLocator.AnalyticsService.TrackEvent(System.Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.PictureUpload.ToString(), AnalyticsEventActionNames.Click.ToString(), AnalyticsEventLabelNames.ApplicationGameToolTip.ToString(), 0, false);
        }

        private void Bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is MultipleUploadViewModel vm)
            {
                // Clicking the suggestion that is already selected raises no SelectionChanged, so
                // this path lets the view model act on a reselection.
                if (autoList.SelectedItem == (sender as FrameworkElement).DataContext)
                {
                    vm.RecoverSelectedGameTitle();
                }
            }
        }

        private void AutoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a suggestion closes the popup.
            PopupGameName.IsOpen = false;
        }

        /// <summary>
        ///  Shows title tooltip and hide gamenametooltip.
        /// </summary>
        private void ShowTitleToolTips()
        {
            // Both tooltips are closed first, so at most one is open at a time.
            HideToolTips();
            this.TitleTooltip.PlacementTarget = this.WallpaperTitleToolTip;
            this.TitleTooltip.IsOpen = true;
        }

        /// <summary>
        /// Shows gamenametool tip and hide title tool tip.
        /// </summary>
        private void ShowGameNameToolTips()
        {
            HideToolTips();
            this.GameNameToolTip.PlacementTarget = this.GameTitleToolTip;
            this.GameNameToolTip.IsOpen = true;
        }

        /// <summary>
        /// Hide both title tool tip and gamenametool tip.
        /// </summary>
        private void HideToolTips()
        {
            this.TitleTooltip.IsOpen = false;
            this.GameNameToolTip.IsOpen = false;
        }

        #region DragDrop Handling

        /// <summary>
        /// Handles drag and drop operation of drag and drop area.
        /// </summary>
        /// <param name="sender">drag drop area.</param>
        /// <param name="e">Parameter for drop event.</param>
        
        private void DropBox_DragOver(object sender, DragEventArgs e)
        {
            var view = this.DataContext as MultipleUploadViewModel;
            // With no view model, the quota is treated as not exhausted.
            if (view != null && view.IsMaxUploadQuotaExausted)
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            // Only file drops are accepted, shown with the Copy cursor; text or other data gets
            // None.
            e.Effects = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Handles drop operation of drag and drop area.
        /// </summary>
        /// <param name="sender">drag drop area.</param>
        /// <param name="e">Parameter for drop event.</param>
        private async void DropBox_Drop(object sender, DragEventArgs e)
        {
            var view = this.DataContext as MultipleUploadViewModel;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // The quota is checked again at drop time. Only the first path is tested for
                // emptiness, but the whole array goes to HandleMultipleImages.
                if (view != null && !string.IsNullOrEmpty(files[0]) && !view.IsMaxUploadQuotaExausted)
                {
                    await view.HandleMultipleImages(files);
                }
            }
        }
        #endregion
    }
}
