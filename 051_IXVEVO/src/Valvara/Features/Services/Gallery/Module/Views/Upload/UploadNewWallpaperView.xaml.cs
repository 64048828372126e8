/*
 * Code-behind for the wallpaper upload form: it keeps the game-name box, its suggestion list,
 * genre-based tag selection, tooltips and tag panel visibility in step with the
 * UploadNewWallpaperViewModel held in DataContext. Typing two or more characters queries
 * GameNameRepository, filters by title or alternative title, and shows the matches plus an extra
 * Others entry. Picking an entry by mouse or Return writes the title back and preselects tag
 * buttons whose English name matches one of the game's comma-separated genres. Navigation hooks
 * reset the fields on leave and, on arrival, set the quota flag and load an image path. Most
 * handlers cast DataContext directly, so the view model must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload;

/// <summary>
///     Interaction logic for UploadNewWallpaperView.xaml
/// </summary>
public partial class UploadNewWallpaperView : UserControl, INavigationAware, INotifyPropertyChanged
{
    /// <summary>
    /// Backing field for GameNameRepo, which creates the repository the first time it is read.
    /// </summary>
    internal GameNameRepository _gameNameRepository;

    private ImageTagDataTemplateSelector _imageTagDataTemplateSelector;

    /// <summary>
    /// Raised while the view writes a chosen title into autoTextBox, so AutoTextBox_TextChanged
    /// skips the suggestion search for that change.
    /// </summary>
    public bool _isSelected;

    private object _selectedItem;

    private List<Game> _autoSuggestionList;

    /// <summary>
    /// Attached string property whose changes are passed to the view model through
    /// OnImageSourceSet; the default is an empty string, and the callback runs only when the value
    /// changes.
    /// </summary>
    public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.RegisterAttached("ImageSource",
        typeof(string), typeof(UploadNewWallpaperView), new PropertyMetadata(string.Empty, OnImageSourceSet));

    public UploadNewWallpaperView()
    {
        InitializeComponent();
        // Passing true registers for handled events too, so clicks that child controls have
        // already handled still reach the hit tests in MyUploadNewPage_MouseDown.
        AddHandler(MouseUpEvent, new MouseButtonEventHandler(MyUploadNewPage_MouseDown), true);
        // Attached to the main window rather than this control, so every left-button release in
        // the window decides which tooltip shows; the main window must exist when this view is
        // built.
        Application.Current.MainWindow.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(TextBox_MouseLeftButtonUp), true);

        ImageTagDataTemplateSelector = new ImageTagDataTemplateSelector();
        // Templates come from this control's resources; the as casts leave a template null if the
        // entry is not a DataTemplate.
        ImageTagDataTemplateSelector.ImageTagDataTemplate = Resources["TagItemTemplate"] as DataTemplate;
        ImageTagDataTemplateSelector.ExpandButtonTemplate = Resources["ExpandButtonTemplate"] as DataTemplate;
    }

    public object SelectedItem
    {
        get { return _selectedItem; }
        set { _selectedItem = value; }
    }

    public GameNameRepository GameNameRepo
    {
        get
        {
            if (_gameNameRepository == null)
            {
                _gameNameRepository = new GameNameRepository();
            }

            return _gameNameRepository;
        }
        set { _gameNameRepository = value; }
    }

    public ImageTagDataTemplateSelector ImageTagDataTemplateSelector
    {
        get => _imageTagDataTemplateSelector;
        set
        {
            if (_imageTagDataTemplateSelector != value)
            {
                _imageTagDataTemplateSelector = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageTagDataTemplateSelector)));
            }
        }
    }

    public string ImageSource
    {
        get => (string)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    /// <summary>
    /// Forwards the new path to SetImageDetails; a DataContext that is not an
    /// UploadNewWallpaperViewModel makes the cast yield null and the call throw.
    /// </summary>
    private static void OnImageSourceSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((d as UploadNewWallpaperView)
            .DataContext as UploadNewWallpaperViewModel)
            .SetImageDetails(e.NewValue as string);
    }

    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return true;
    }

    /// <summary>
    /// Clears view model data and then the form controls, so a later visit starts with an empty
    /// title, an empty game name and both boxes unchecked.
    /// </summary>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        (DataContext as UploadNewWallpaperViewModel).ClearViewData();
        wallpaperTitleText.Text = "";
        autoTextBox.Text = "";
        rulesCheckBox.IsChecked = false;
        contestCheckBox.IsChecked = false;
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        (DataContext as UploadNewWallpaperViewModel).IsMaxUploadQuotaExausted =
            (DataContext as UploadNewWallpaperViewModel).valvaraUserUploadInfo?.uploadConsumedQuota
            >= ImageGalleryConfig.GetGalleryUploadLimit();
        var filePath = (string)navigationContext.Parameters["FILE_PATH"];
        // A null or empty path skips loading, leaving whatever image details the view model
        // already holds.
        if (!string.IsNullOrEmpty(filePath))
        {
            (DataContext as UploadNewWallpaperViewModel).SetImageDetails(filePath);
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public void AutoCompleteTextBoxUserControl()
    {
        try
        {
            InitializeComponent();
        }
        catch (Exception ex)
        {
            this.LogError("Exception while AutoCompleteTextBoxUserControl. Exception: " + ex, nameof(AutoCompleteTextBoxUserControl));
        }
    }

    public List<Game> AutoSuggestionList
    {
        get => _autoSuggestionList;
        set => _autoSuggestionList = value;
    }

    private void OpenAutoSuggestionBox()
    {
        try
        {
            (DataContext as UploadNewWallpaperViewModel).ListVisibilty = Visibility.Visible;
        }
        catch (Exception ex)
        {
            this.LogError("Exception while OpenAutoSuggestionBox. Exception: " + ex, nameof(OpenAutoSuggestionBox));
        }
    }

    private void CloseAutoSuggestionBox()
    {
        try
        {
            (DataContext as UploadNewWallpaperViewModel).ListVisibilty = Visibility.Collapsed;
        }
        catch (Exception ex)
        {
            this.LogError("Exception while CloseAutoSuggestionBox. Exception: " + ex, nameof(CloseAutoSuggestionBox));
        }
    }

    private void AutoTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            (DataContext as UploadNewWallpaperViewModel).IsGameNameSelected = false;

            if ((DataContext as UploadNewWallpaperViewModel).TagButtonCollection != null)
            {
                foreach (var button in (DataContext as UploadNewWallpaperViewModel).TagButtonCollection)
                {
                    button.IsSelected = false;
                    (DataContext as UploadNewWallpaperViewModel).SelectedTagButtonCollection.Remove(button);
                }
            }

            (DataContext as UploadNewWallpaperViewModel).SelectedTags = null;
            if (!_isSelected)
            {
                // Fewer than two characters, such as "h", hides the list and drops the cached
                // suggestions instead of querying.
                if (string.IsNullOrEmpty(autoTextBox.Text) || autoTextBox.Text.Length < 2)
                {
                    CloseAutoSuggestionBox();
                    AutoSuggestionList = null;
                    return;
                }

                var sb = new StringBuilder();
                sb.Append(autoTextBox.Text);

                if (sb.Length < 2)
                {
                    return;
                }

                OpenAutoSuggestionBox();

                // Fetches candidates from the repository for the typed text; the filters below
                // then narrow them without regard to case.
                AutoSuggestionList = GameNameRepo.GetAllGameNameTitle(sb.ToString());

                var tempList = new List<Game>();
                var gameItem = new Game
                {
                    Title = Properties.Resources.SearchTitleOthers,
                    ID = Properties.Resources.SearchTitleOthers.ToLower()
                };
                tempList.Add(gameItem);

                var SuggestionMatchAutoSuggestionList = new List<Game>();

                // Typing "ha" keeps games whose Title or AlternativeTitles contain "ha"; a game
                // matched by both queries shows up twice until Distinct runs, which relies on
                // Game's equality.
                var query = AutoSuggestionList.Where(p => p.Title.ToLower().Contains(autoTextBox.Text.ToLower())).ToList();
                var query2 = AutoSuggestionList.Where(p => p.AlternativeTitles.ToLower().Contains(autoTextBox.Text.ToLower())).ToList();

                query.AddRange(query2);
                SuggestionMatchAutoSuggestionList = query.Distinct().ToList();
                // The Others entry is appended after the matches, so it is always the last item.
                SuggestionMatchAutoSuggestionList.AddRange(tempList);

                // Clearing ItemsSource first makes the list rebind to the new list.
                autoList.ItemsSource = null;
                autoList.ItemsSource = SuggestionMatchAutoSuggestionList;
            }
        }
        catch (Exception ex)
        {
            this.LogError("Exception while AutoTextBox_TextChanged. Exception: " + ex, nameof(AutoTextBox_TextChanged));
        }
    }

    private void AutoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            // An index of -1 means the selection was cleared, for example when ItemsSource is
            // reset, so there is no game to apply.
            if (autoList.SelectedIndex <= -1)
            {
                return;
            }

            // A mouse pick closes the list at once; keyboard navigation leaves it open until
            // Return.
            if ((e.OriginalSource as FrameworkElement).IsMouseCaptured)
            {
                CloseAutoSuggestionBox();
            }

            _isSelected = true;
            // Writing the text can trigger the text-change handler, which resets
            // IsGameNameSelected and the tags, so the game flags and genre tags are set only after
            // this line.
            autoTextBox.Text = ((Game)e.AddedItems[0]).Title;

            (DataContext as UploadNewWallpaperViewModel).GameTitle = ((Game)e.AddedItems[0]).Title;
            (DataContext as UploadNewWallpaperViewModel).IsGameNameSelected = true;

            if (autoTextBox.Text == Properties.Resources.SearchTitleOthers)
            {
                (DataContext as UploadNewWallpaperViewModel).IsSelectTagList = false;
            }
            else
            {
                var genre = ((Game)e.AddedItems[0]).Genre;
                // Genres are split on commas and compared exactly; "Action,Shooter" gives "Action"
                // and "Shooter", while " Shooter" with a leading space would match no tag.
                SelectedTagsButton(genre.Split(',').ToList());
            }

            _isSelected = false;
            autoList.SelectedIndex = autoList.SelectedIndex;
        }
        catch (Exception ex)
        {
            this.LogError("Exception while AutoList_SelectionChanged. Exception: " + ex, nameof(AutoList_SelectionChanged));
        }
    }

    private void AutoTextBox_SpacebarHandler(object sender, KeyEventArgs e)
    {
        // Blocks a leading space: space is swallowed only while the box is empty.
        if (e.Key == Key.Space && autoTextBox.Text.Length == 0)
        {
            e.Handled = true;
        }
    }

    private void WallpaperTitleText_SpacebarHandler(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Space && wallpaperTitleText.Text.Length == 0)
        {
            e.Handled = true;
        }
    }

    private void GameNameToolTip_MouseEnter(object sender, MouseEventArgs e)
    {
        AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(),
            AnalyticsEventCategoryNames.WallpaperGallery.ToString(),
            AnalyticsEventActionNames.WallpaperGalleryGameNameMouseHover.ToString(),
            AnalyticsEventLabelNames.WallpaperGalleryGameInfo.ToString(), 0);
    }

    private void AutoList_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        var vm = DataContext as UploadNewWallpaperViewModel;
        // Return confirms the highlighted suggestion; other keys pass through untouched.
        if (e.Key == Key.Return)
        {
            autoList.Focus();
            autoList.Focusable = true;
            CloseAutoSuggestionBox();

            if (((ListBox)sender).SelectedItems.Count == 0)
            {
                // Nothing highlighted means nothing to apply, though the list has already been
                // closed.
                return;
            }

            _isSelected = true;
            autoTextBox.Text = ((Game)((ListBox)sender).SelectedItems[0]).Title;
            vm.GameTitle = ((Game)((ListBox)sender).SelectedItems[0]).Title;
            vm.IsGameNameSelected = true;

            // Choosing Others applies no genre tags and only opens the tag list for manual
            // picking.
            if (autoTextBox.Text == Properties.Resources.SearchTitleOthers)
            {
                vm.IsSelectTagList = true;
            }
            else
            {
                var genre = ((Game)((ListBox)sender).SelectedItems[0]).Genre;
                SelectedTagsButton(genre.Split(',').ToList());
            }

            _isSelected = false;
        }
    }

    private void WallpaperTitleToolTip_MouseEnter(object sender, MouseEventArgs e)
    {
        AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(),
            AnalyticsEventCategoryNames.WallpaperGallery.ToString(),
            AnalyticsEventActionNames.WallpaperGalleryTitleMouseHover.ToString(),
            AnalyticsEventLabelNames.WallpaperGalleryGameInfo.ToString(), 0);
    }

    /// <summary>
    /// Hit-tests the click against three regions using positions relative to each element; for
    /// SelectTag sized 200 by 40, a click at (10, 5) falls inside and shows the tag grid, while
    /// (250, 5) collapses it.
    /// </summary>
    public void MyUploadNewPage_MouseDown(object sender, MouseButtonEventArgs e)
    {
        var tagPoint = e.GetPosition(SelectTag);
        if (tagPoint.X >= 0 && tagPoint.Y >= 0 &&
            tagPoint.X <= SelectTag.ActualWidth && tagPoint.Y <= SelectTag.ActualHeight)
        {
            (DataContext as UploadNewWallpaperViewModel).IsSelectTagList = true;
            (DataContext as UploadNewWallpaperViewModel).SelectTagsGridVisibility = Visibility.Visible;
        }
        else
        {
            (DataContext as UploadNewWallpaperViewModel).SelectTagsGridVisibility = Visibility.Collapsed;
        }

        var titlePoint = e.GetPosition(TitleBorder);

        if (titlePoint.X >= 0 && titlePoint.Y >= 0 && titlePoint.X <= TitleBorder.ActualWidth &&
            titlePoint.Y <= TitleBorder.ActualHeight)
        {
            wallpaperTitleText.Focus();
        }

        var gamePoint = e.GetPosition(autoTextBoxBorder);

        if (gamePoint.X >= 0 && gamePoint.Y >= 0 && gamePoint.X <= autoTextBoxBorder.ActualWidth &&
            gamePoint.Y <= autoTextBoxBorder.ActualHeight)
        {
            autoTextBox.Focus();
        }
    }

    private void TagContainerClick(object sender, RoutedEventArgs e)
    {
        (DataContext as UploadNewWallpaperViewModel).IsSelectTagList = true;
        (DataContext as UploadNewWallpaperViewModel).SelectTagsGridVisibility = Visibility.Visible;
    }

    /// <summary>
    /// Selects each tag button whose EnglishTagName equals one of the names, skipping buttons
    /// already in SelectedTagButtonCollection so no button is added twice; the tag list is marked
    /// for display even when the name list is null.
    /// </summary>
    public void SelectedTagsButton(List<string> selectedTagsName)
    {
        var vm = DataContext as UploadNewWallpaperViewModel;
        if (selectedTagsName != null)
        {
            if (vm.TagButtonCollection != null)
            {
                foreach (var tagName in selectedTagsName)
                {
                    foreach (var button in vm.TagButtonCollection)
                    {
                        if (button.EnglishTagName.Equals(tagName) &&
                            !vm.SelectedTagButtonCollection.Contains(button))
                        {
                            button.IsSelected = true;
                            vm.SelectedTagButtonCollection.Add(button);
                        }
                    }
                }
            }
        }

        vm.IsSelectTagList = true;
    }

    /// <summary>
    /// Chooses a tooltip from the Name of the element under the release, so the text boxes and
    /// their info icons open their own tooltip and any other element closes both.
    /// </summary>
    public void TextBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (e.OriginalSource is FrameworkElement element)
        {
            if (element.Name == "wallpaperTitleText" || element.Name == "WallpaperTitleToolTip")
            {
                ShowTitleToolTips();
            }
            else if (element.Name == "autoTextBox" || element.Name == "GameTitleToolTip")
            {
                ShowGameNameToolTips();
            }
            else
            {
                HideToolTips();
            }
        }
    }

    private void ShowTitleToolTips()
    {
        // Closing both first keeps at most one tooltip open.
        HideToolTips();
        TitleTooltip.PlacementTarget = WallpaperTitleToolTip;
        TitleTooltip.IsOpen = true;
    }

    private void ShowGameNameToolTips()
    {
        HideToolTips();
        GameNameToolTip.PlacementTarget = GameTitleToolTip;
        GameNameToolTip.IsOpen = true;
    }

    private void HideToolTips()
    {
        TitleTooltip.IsOpen = false;
        GameNameToolTip.IsOpen = false;
    }

    private void ExpandButtonClick(object sender, RoutedEventArgs e)
    {
        (DataContext as UploadNewWallpaperViewModel).SelectTagsGridVisibility = Visibility.Visible;
    }

    private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
    {
    }

    private void TagItemMouseUp(object sender, MouseButtonEventArgs e)
    {
    }

    private void TagItemClick(object sender, RoutedEventArgs e)
    {
        // Marks the click handled so it does not bubble to enclosing handlers.
        e.Handled = true;
    }
}

/// <summary>
/// Picks the expand-button template for ExpandTagsButtonViewModel items and the tag template for
/// TagButton items; any other item falls back to the base selector.
/// </summary>
public class ImageTagDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate ImageTagDataTemplate { get; set; }

    public DataTemplate ExpandButtonTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is ExpandTagsButtonViewModel)
        {
            return ExpandButtonTemplate;
        }

        if (item is TagButton)
        {
            return ImageTagDataTemplate;
        }

        return base.SelectTemplate(item, container);
    }
}
