/*
 * Displays one deal tile and reports its analytics: a click, how long the pointer hovered, and a
 * single "tiles shown" event once the tile first lies fully inside both its panel and the main
 * window. On Loaded it finds its ancestor wrap panel, stack panel and the nearest two
 * ScrollContentPresenters. It subscribes to the ScrollViewers above those presenters, so every
 * scroll re-checks visibility while the tile is loaded, and Unloaded removes those handlers again.
 * The category or section name comes from the DataContext of the enclosing ItemsControl. Both that
 * control and a non-null section name are cached for the life of the instance.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfToolkit.Controls;
using System.Linq;
using L = IXVEVO.Omen.Logger;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    /// <summary>
    /// Interaction logic for DealsImage
    /// </summary>
    public partial class DealsImageOld : UserControl
    {
        /// <summary>
        /// The string properties are registered without metadata, so each one reads null until the
        /// XAML or a binding sets it.
        /// </summary>
        public static readonly DependencyProperty ImageUrlProperty = DependencyProperty.Register(
           "ImageUrl", typeof(string), typeof(DealsImageOld));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
           "Title", typeof(string), typeof(DealsImageOld));

        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register(
           "ButtonText", typeof(string), typeof(DealsImageOld));

        public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(
           "DescriptionText", typeof(string), typeof(DealsImageOld));

        public static readonly DependencyProperty ButtonUrlProperty = DependencyProperty.Register(
            "ButtonUrl", typeof(string), typeof(DealsImageOld));

        /// <summary>
        /// Defaults to Collapsed; DealsImage_Loaded overwrites it from the feature toggle each time
        /// the tile loads.
        /// </summary>
        public static readonly DependencyProperty ShowDiscountFeatureProperty = DependencyProperty.Register(
            "ShowDiscountFeature", typeof(Visibility), typeof(DealsImageOld),
                                                       new PropertyMetadata(Visibility.Collapsed));

        public DealsImageOld()
        {
            InitializeComponent();
            // Loaded and Unloaded can each fire more than once as the tile enters and leaves the
            // visual tree, so the handlers pair subscription and removal of the scroll handlers.
            Loaded += DealsImage_Loaded;
            Unloaded += DealsImageOld_Unloaded;
        }

        /// <summary>
        /// Set to true by InvokeIntoViewGA after the show event is sent, which stops the event from
        /// repeating; nothing here resets it on unload, so an instance reports at most once unless
        /// outside code clears it.
        /// </summary>
        private bool _isAddedToView = false;
        public bool IsAddedToView { get => _isAddedToView; set => _isAddedToView = value; }

        public String ImageUrl
        {
            get => (String)GetValue(ImageUrlProperty);
            set => SetValue(ImageUrlProperty, value);
        }

        /// <summary>
        /// True only between Loaded and Unloaded; the scroll handlers check it so late scroll
        /// events on a detached tile do nothing.
        /// </summary>
        private bool IsLoadedItem { get; set; }

        /// <summary>
        /// Written by Grid_MouseEnter and read by Grid_MouseLeave to measure hover time.
        /// </summary>
        private DateTime _enterTime;

        /// <summary>
        /// The inner presenter is the nearest ancestor ScrollContentPresenter; the parent one is
        /// the next ScrollContentPresenter above it, for a scroll area nested in another.
        /// </summary>
        private ScrollContentPresenter _scrollContentPresenter;
        private ScrollContentPresenter _parentScrollContentPresenter;

        /// <summary>
        /// Reference areas for IsInViewport; the wrap panel is tried first and the stack panel is
        /// used only when that check cannot run.
        /// </summary>
        private VirtualizingWrapPanel _warpPanel;
        private StackPanel _stackPanel;

        public String Title
        {
            get => (String)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public String ButtonText
        {
            get => (String)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        public String DescriptionText
        {
            get => (String)GetValue(DescriptionTextProperty);
            set => SetValue(DescriptionTextProperty, value);
        }

        public string ButtonUrl
        {
            get => (string)GetValue(ButtonUrlProperty);
            set => SetValue(ButtonUrlProperty, value);
        }

        public Visibility ShowDiscountFeature
        {
            get => (Visibility)GetValue(ShowDiscountFeatureProperty);
            set => SetValue(ShowDiscountFeatureProperty, value);
        }

        #region method
        private void DealsImage_Loaded(object sender, RoutedEventArgs e)
        {
            // The toggle is read again on every load, so a change takes effect the next time the
            // tile is loaded.
            ShowDiscountFeature = FeatureToggle.Instance.ShouldEnableDealsDiscount() ? Visibility.Visible : Visibility.Collapsed;

            _warpPanel = this.GetVisualParent<VirtualizingWrapPanel>();
            _stackPanel = this.GetVisualParent<StackPanel>();
            _scrollContentPresenter = this.GetVisualParent<ScrollContentPresenter>();

            _parentScrollContentPresenter = _scrollContentPresenter.GetVisualParent<ScrollContentPresenter>();
            if (_scrollContentPresenter != null)
            {
                // Scroll events are raised by the ScrollViewer that hosts the presenter, so the
                // handler is attached to that ancestor.
                _scrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged += ScrollOwner_ScrollChanged;
            }
            if (_parentScrollContentPresenter != null)
            {
                _parentScrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged += ParentScrollOwner_ScrollChanged;
            }
            // Checks right away so a tile that is already visible on load is reported without
            // waiting for a scroll; InvokeIntoViewGA does not look at IsLoadedItem, so the order
            // of these two lines does not block this first call.
            InvokeIntoViewGA();
            IsLoadedItem = true;
        }
        private void DealsImageOld_Unloaded(object sender, RoutedEventArgs e)
        {
            // Cleared first so any scroll event raised during teardown is ignored.
            IsLoadedItem = false;
            if (_scrollContentPresenter != null)
            {
                _scrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged -= ScrollOwner_ScrollChanged;
            }
            if (_parentScrollContentPresenter != null)
            {
                _parentScrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged -= ParentScrollOwner_ScrollChanged;
            }
        }

        private void DealsItemBorderMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            InvokeClickDealGA();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            InvokeClickDealGA();
        }

        /// <summary>
        /// Looks up the enclosing ItemsControl on every click instead of using the cache.
        /// AllCategoryItem and CategoryItemViewModel names are mapped to English names through the
        /// helper, a DealsCategory gives its Category directly, and any other DataContext leaves
        /// the category null. The deal's CodeName is then sent with it. Any exception from the
        /// lookup or the analytics call is caught and dropped, so it never reaches the click
        /// handlers.
        /// </summary>
        private void InvokeClickDealGA()
        {
            try
            {
                var itemsControl = this.TryFindParent<System.Windows.Controls.ItemsControl>();
                if (itemsControl != null)
                {
                    var dealItem = DataContext as DealsContentItem;
                    string category = null;
                    if (itemsControl.DataContext is AllCategoryItem allCategoryItem)
                    {
                        category = DealsContentHelper.GetCategoryEnglishNameByCategoryName(allCategoryItem.Name);
                    }
                    else if (itemsControl.DataContext is CategoryItemViewModel categoryItemViewModel)
                    {
                        category = DealsContentHelper.GetCategoryEnglishNameByCategoryName(categoryItemViewModel?.CategoryItemMetadate?.Name);
                    }
                    else if (itemsControl.DataContext is DealsCategory dealsCategory)
                    {
                        category = dealsCategory.Category;
                    }
                    string dealName = dealItem.CodeName;
                    DealsModuleAnalytics.ClickDeal(category, dealName);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Cached after the first successful lookup; a null result is looked up again on the next
        /// call.
        /// </summary>
        ItemsControl _itemsControl;
        private ItemsControl GetParentItemsControl()
        {
            if (_itemsControl == null)
            {
                _itemsControl = this.TryFindParent<System.Windows.Controls.ItemsControl>();
            }
            return _itemsControl;
        }

        string _sectionName;
        /// <summary>
        /// Uses the same type-based mapping as InvokeClickDealGA, but through the cached
        /// ItemsControl. A null category is stored as null and so is recomputed next time. A
        /// non-null name is kept permanently, so later DataContext changes on the ItemsControl are
        /// not picked up.
        /// </summary>
        private string GetSectionName()
        {
            if (_sectionName == null)
            {
                var itemsControl = GetParentItemsControl();
                if (itemsControl == null)
                {
                    return null;
                }

                string category = null;
                if (itemsControl.DataContext is AllCategoryItem allCategoryItem)
                {
                    category = DealsContentHelper.GetCategoryEnglishNameByCategoryName(allCategoryItem.Name);
                }
                else if (itemsControl.DataContext is CategoryItemViewModel categoryItemViewModel)
                {
                    category = DealsContentHelper.GetCategoryEnglishNameByCategoryName(categoryItemViewModel.CategoryItemMetadate.Name);
                }
                else if (itemsControl.DataContext is DealsCategory dealsCategory)
                {
                    category = dealsCategory.Category;
                }
                _sectionName = category;

                return category;
            }
            return _sectionName;
        }
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            _enterTime = DateTime.Now;
        }

        /// <summary>
        /// Reports hover only for a DealsContentItem inside an ItemsControl. The cast truncates
        /// whole seconds, so a 0.9 s hover gives 0 and is skipped. A 1.4 s hover gives 1 and is
        /// sent with the full 1.4 s span.
        /// </summary>
        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            var leaveTime = DateTime.Now;
            var timeSpan = leaveTime - _enterTime;
            if (GetParentItemsControl() != null)
            {
                if (DataContext is DealsContentItem dealItem)
                {
                    string dealName = dealItem.CodeName;
                    if ((int)timeSpan.TotalSeconds > 0)
                    {
                        DealsModuleAnalytics.HoverDeal(GetSectionName(), dealName, timeSpan);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles scrolling in the outer scroll area; a vertical scroll of the page can bring a
        /// tile into view just as a horizontal scroll of its own row can.
        /// </summary>
        private void ParentScrollOwner_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsLoadedItem)
            {
                InvokeIntoViewGA();
            }
        }
        private void ScrollOwner_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsLoadedItem)
            {
                InvokeIntoViewGA();
            }
        }

        private void InvokeIntoViewGA()
        {
            var sectionName = GetSectionName();

            // Without a section name nothing is sent and the flag stays false, so a later scroll
            // can try again once the name resolves.
            if (IsAddedToView || string.IsNullOrEmpty(sectionName))
            {
                return;
            }

            if (IsInViewport())
            {
                IsAddedToView = true;
                DealsModuleAnalytics.ShowDealsTiles(sectionName);
            }
        }

        /// <summary>
        /// Needs full containment in two steps. First, the tile's bounds, transformed into the
        /// panel's coordinates, must lie inside the panel's own 0,0,width,height rectangle. Second,
        /// the tile's top-left and bottom-right corners, translated into the main window, must lie
        /// within the window's ActualWidth and ActualHeight. For example, a 200x212 tile at (50,40)
        /// in a 1280x720 window ends at (250,252) and passes; at (50,600) it ends at y 812 and
        /// fails. If neither panel can be checked, the result is false.
        /// </summary>
        private bool IsInViewport()
        {
            bool isInViewPort = false;
            if (_warpPanel != null && _warpPanel.IsInRootWindow() && this.IsInRootWindow())
            {
                var warpPanelPosition = TransformToVisual(_warpPanel).TransformBounds(new Rect(0, 0, this.ActualWidth, this.ActualHeight));
                var warpPanelRect = new Rect(0, 0, _warpPanel.ActualWidth, _warpPanel.ActualHeight);

                isInViewPort = warpPanelRect.Contains(warpPanelPosition);
            }
            else if (_stackPanel != null && _stackPanel.IsInRootWindow() && this.IsInRootWindow())
            {
                var stackPanelPosition = TransformToVisual(_stackPanel).TransformBounds(new Rect(0, 0, this.ActualWidth, this.ActualHeight));
                var stackPancelRect = new Rect(0, 0, _stackPanel.ActualWidth, _stackPanel.ActualHeight);

                isInViewPort = stackPancelRect.Contains(stackPanelPosition);
            }


            // Runs only when the panel test passed; it catches tiles that sit inside the panel but
            // are scrolled outside the window.
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null && isInViewPort)
            {
                Point p1 = this.TranslatePoint(new Point(0, 0), mainWindow);
                Point p2 = this.TranslatePoint(new Point(ActualWidth, ActualHeight), mainWindow);
                isInViewPort = p1.X >= 0 && p1.Y >= 0
                    && p2.X <= mainWindow.ActualWidth && p2.Y <= mainWindow.ActualHeight;
            }

            return isInViewPort;
        }

    }
}
