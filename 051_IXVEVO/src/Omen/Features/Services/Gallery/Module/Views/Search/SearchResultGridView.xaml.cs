/*
 * Code-behind for the search result grid. Prism navigation passes in the view model under "DC",
 * and the view makes it its DataContext. A forward navigation hooks the view model's scroll-reset
 * event and starts loading results for the "KEYWORD" parameter. A navigation flagged IsBack keeps
 * the results already shown. Width changes recompute how many items fit in a row and in a section.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Search;
using IXVEVO.Omen.Core.UI.Common;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Timers;
using IXVEVO.Omen.Features.Services.Gallery.Module.Models;
using static IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.AuthorInfoViewModel;
using WpfToolkit.Controls;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Search
{
    /// <summary>
    /// SearchResultGridView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchResultGridView : UserControl, INavigationAware
    {
        private const int IMAGE_WIDTH = 160;
        /// <summary>
        /// Set after the first BindEvent and never cleared, so the scroll-reset handler is attached
        /// once per view instance however often it is navigated to.
        /// </summary>
        private bool _binded;
        private string _searchKeyword = string.Empty;
        public SearchResultGridView()
        {
            this.InitializeComponent();
            wallpaper_Grid.SizeChanged += Main_grid_SizeChanged;
            this.Loaded += SearchResultGridView_Loaded;
        }

        private void SearchResultGridView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void SearchResultGridViewModel_ResetContentScrollViewerEvent(object sender, EventArgs e)
        {
            // Does nothing when the items control has not produced a ScrollViewer yet.
            var scrollViewer = CommonUIHelpers.FindVisualChild<ScrollViewer>(this.SearchResultItemsControl);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(0);
            }
        }

        private void Main_grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var vm = this.DataContext as SearchResultGridViewModel;

            if (e.WidthChanged)
            {
                // Integer division drops the remainder: a width of 1000 gives (1000 - 20) / 222 =
                // 4 items per row, so RowItemsCount becomes RowsPerSection × 4.
                var maxItems = ((int)wallpaper_Grid.ActualWidth - 20) / 222;
                vm.MaxItems = maxItems;
                vm.RowItemsCount = vm.RowsPerSection * maxItems;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private bool IsBack { get; set; }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var viewModel = navigationContext.Parameters["DC"] as SearchResultGridViewModel;
            DataContext = viewModel;
            _searchKeyword = navigationContext.Parameters["KEYWORD"] as string;
            // A missing or non-bool parameter yields null here.
            viewModel._isDefaultSort = navigationContext.Parameters["IS_DEFAULT_SORT"] as bool?;
            var isBack = navigationContext.Parameters["IsBack"] as bool?;
            // A missing or null IsBack counts as a forward navigation.
            IsBack = isBack != null && (bool)isBack;
            if (!IsBack)
            {
                BindEvent(viewModel);
                //Add loading for result gridview
                viewModel.LoadSearchResults(_searchKeyword);
            }
        }

        private void BindEvent(SearchResultGridViewModel vm)
        {
            if (!this._binded)
            {
                vm.ResetContentScrollViewerEvent += SearchResultGridViewModel_ResetContentScrollViewerEvent;
                this._binded = true;
            }
        }
    }
}
