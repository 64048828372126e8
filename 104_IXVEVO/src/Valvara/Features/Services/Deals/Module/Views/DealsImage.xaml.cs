/*
 * A deal tile that shows bindable image, title, description and button text and sends analytics
 * for impressions, clicks and hover time. On Loaded it finds its enclosing virtualizing panels and
 * scroll presenters. It subscribes to ScrollChanged on the inner ScrollViewer and, when there is
 * one, an outer ScrollViewer, then refreshes both network images; Unloaded undoes the
 * subscriptions and drops the panel references. Each load or scroll checks whether the tile lies
 * fully inside both its panel and the main window. Once IsAddedToView is set, no more impressions
 * are reported. The section name comes from the DataContext of the parent ItemsControl.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.Utilities;
using WpfToolkit.Controls;
using System.Windows.Input;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    public partial class DealsImage : UserControl
    {
        /// <summary>
        /// These string properties are registered with no default and no change callback, so they
        /// start as null and setting them runs no code in this class.
        /// </summary>
        public static readonly DependencyProperty ImageUrlProperty =
            DependencyProperty.Register("ImageUrl", typeof(string), typeof(DealsImage));
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(DealsImage));
        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register("ButtonText", typeof(string), typeof(DealsImage));
        public static readonly DependencyProperty DescriptionTextProperty =
            DependencyProperty.Register("DescriptionText", typeof(string), typeof(DealsImage));
        public static readonly DependencyProperty ButtonUrlProperty =
            DependencyProperty.Register("ButtonUrl", typeof(string), typeof(DealsImage));
        /// <summary>
        /// Starts Collapsed and is set again from the feature toggle on each Loaded, replacing any
        /// value set earlier.
        /// </summary>
        public static readonly DependencyProperty ShowDiscountFeatureProperty =
            DependencyProperty.Register(nameof(ShowDiscountFeature), typeof(Visibility), typeof(DealsImage), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Latch for the impression report: InvokeIntoViewGA sets it after reporting and then skips
        /// every later check.
        /// </summary>
        private bool _isAddedToView;

        public bool IsAddedToView
        {
            get { return _isAddedToView; }
            set { _isAddedToView = value; }
        }

        /// <summary>
        /// Set when the mouse enters the grid and read when it leaves, to measure hover time.
        /// </summary>
        private DateTime _enterTime;
        /// <summary>
        /// Ancestors found on Loaded are held through weak references, so the tile keeps no strong
        /// reference to them. The two panel references are nulled on Unloaded.
        /// </summary>
        private WeakReference<ScrollContentPresenter> _scrollContentPresenter;
        private WeakReference<ScrollContentPresenter> _parentScrollContentPresenter;
        private WeakReference<VirtualizingWrapPanel> _warpPanel;
        private WeakReference<VirtualizingStackPanel> _stackPanel;
        private WeakReference<ItemsControl> _itemsControl;
        /// <summary>
        /// Cached section name. A null lookup result is not cached, so GetSectionName tries the
        /// lookup again on later calls.
        /// </summary>
        private string _sectionName;

        public DealsImage()
        {
            InitializeComponent();
            Loaded += DealsImage_Loaded;
            Unloaded += DealsImageOld_Unloaded;
        }
        public string ImageUrl
        {
            get
            {
                return (string)GetValue(ImageUrlProperty);
            }
            set
            {
                SetValue(ImageUrlProperty, value);
            }
        }

        /// <summary>
        /// True only from the end of Loaded, after both images are refreshed, until Unloaded. The
        /// scroll handlers ignore events outside that span.
        /// </summary>
        private bool IsLoadedItem { get; set; }

        /// <summary>
        /// An async void handler. The first impression check runs before the image refreshes are
        /// awaited, and IsLoadedItem turns true only after both refreshes finish.
        /// </summary>
        private async void DealsImage_Loaded(object sender, RoutedEventArgs e)
        {
            ShowDiscountFeature = FeatureToggle.Instance.ShouldEnableDealsDiscount() ? Visibility.Visible : Visibility.Collapsed;
            _warpPanel = new WeakReference<VirtualizingWrapPanel>(this.GetVisualParent<VirtualizingWrapPanel>());
            _stackPanel = new WeakReference<VirtualizingStackPanel>(this.GetVisualParent<VirtualizingStackPanel>());
            _scrollContentPresenter = new WeakReference<ScrollContentPresenter>(this.GetVisualParent<ScrollContentPresenter>());

            // The outer presenter is searched for upward from the inner one, so it exists only
            // when the tile sits inside nested scrolling content.
            if (_scrollContentPresenter.TryGetTarget(out ScrollContentPresenter scrollContentPresenter))
            {
                _parentScrollContentPresenter = new WeakReference<ScrollContentPresenter>(scrollContentPresenter.GetVisualParent<ScrollContentPresenter>());
                scrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged += ScrollOwner_ScrollChanged;
            }

            if (_parentScrollContentPresenter != null && _parentScrollContentPresenter.TryGetTarget(out ScrollContentPresenter parentScrollContentPresenter))
            {
                parentScrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged += ParentScrollOwner_ScrollChanged;
            }

            // Covers tiles that are visible without any scrolling. IsLoadedItem is still false
            // here, so scroll events before the images finish are ignored.
            InvokeIntoViewGA();

            await NetworkImage.RefreshNetworkImageSource(this.image);
            await NetworkImage.RefreshNetworkImageSource(this.platformImage);

            IsLoadedItem = true;
        }

        /// <summary>
        /// Reverses Loaded. It finds the ScrollViewers again from the stored presenters to remove
        /// both handlers, and it drops the panel references so IsInViewport returns false until the
        /// next Loaded.
        /// </summary>
        private void DealsImageOld_Unloaded(object sender, RoutedEventArgs e)
        {
            // Resets the bottom bar to black, replacing whichever brush the border's mouse enter
            // or leave handler last set.
            this.DealsBottomBarBackgroundGrid.Background = Brushes.Black;
            IsLoadedItem = false;
            if (_scrollContentPresenter != null && _scrollContentPresenter.TryGetTarget(out ScrollContentPresenter scp)
                && scp.GetVisualParent<ScrollViewer>() is ScrollViewer scrollViewer)
            {
                scrollViewer.ScrollChanged -= ScrollOwner_ScrollChanged;
            }
            if (_parentScrollContentPresenter != null && _parentScrollContentPresenter.TryGetTarget(out ScrollContentPresenter pscp)
                && pscp.GetVisualParent<ScrollViewer>() is ScrollViewer parentScrollViewer)
            {
                parentScrollViewer.ScrollChanged -= ParentScrollOwner_ScrollChanged;
            }
            _stackPanel = null;
            _warpPanel = null;
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public string ButtonText
        {
            get
            {
                return (string)GetValue(ButtonTextProperty);
            }
            set
            {
                SetValue(ButtonTextProperty, value);
            }
        }

        public string DescriptionText
        {
            get
            {
                return (string)GetValue(DescriptionTextProperty);
            }
            set
            {
                SetValue(DescriptionTextProperty, value);
            }
        }
        public string ButtonUrl
        {
            get
            {
                return (string)GetValue(ButtonUrlProperty);
            }
            set
            {
                SetValue(ButtonUrlProperty, value);
            }
        }

        public Visibility ShowDiscountFeature
        {
            get => (Visibility)GetValue(ShowDiscountFeatureProperty);
            set => SetValue(ShowDiscountFeatureProperty, value);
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
        /// Sends a click event using the section taken from the parent ItemsControl's DataContext.
        /// It searches the tree on every click instead of using the cached section name. No event
        /// is sent when there is no parent ItemsControl. Any exception is caught and dropped,
        /// including one from a DataContext that is not a DealsContentItem, so the click itself is
        /// not affected.
        /// </summary>
        private void InvokeClickDealGA()
        {
            try
            {
                ItemsControl itemsControl = this.TryFindParent<ItemsControl>();
                if (itemsControl != null)
                {
                    string section = null;
                    // Three DataContext types are recognised. The first two map a category name to
                    // its English name, DealsCategory already carries the value, and any other
                    // type leaves the section null.
                    if (itemsControl.DataContext is AllCategoryItem allcategory)
                    {
                        section = DealsContentHelper.GetCategoryEnglishNameByCategoryName(allcategory.Name);
                    }
                    else if (itemsControl.DataContext is CategoryItemViewModel cvm)
                    {
                        section = DealsContentHelper.GetCategoryEnglishNameByCategoryName(cvm?.CategoryItemMetadate?.Name);
                    }
                    else if (itemsControl.DataContext is DealsCategory category)
                    {
                        section = category.Category;
                    }
                    var codeName = (this.DataContext as DealsContentItem).CodeName;
                    DealsModuleAnalytics.ClickDeal(section, codeName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Finds the parent ItemsControl only once. A null result is also wrapped and kept, so a
        /// tile that first finds no parent never searches again.
        /// </summary>
        private ItemsControl GetParentItemsControl()
        {
            if (_itemsControl == null)
            {
                _itemsControl = new WeakReference<ItemsControl>(this.TryFindParent<ItemsControl>());
            }
            _itemsControl.TryGetTarget(out ItemsControl itemsControl);
            return itemsControl;
        }

        /// <summary>
        /// Uses the same three DataContext cases as InvokeClickDealGA, but through the cached
        /// ItemsControl. The stored name is kept across Unloaded and later reloads.
        /// </summary>
        private string GetSectionName()
        {
            if (_sectionName == null)
            {
                ItemsControl itemsControl = GetParentItemsControl();
                string section = null;
                if (itemsControl != null)
                {
                    if (itemsControl.DataContext is AllCategoryItem allcategory)
                    {
                        section = DealsContentHelper.GetCategoryEnglishNameByCategoryName(allcategory.Name);
                    }
                    else if (itemsControl.DataContext is CategoryItemViewModel cvm)
                    {
                        section = DealsContentHelper.GetCategoryEnglishNameByCategoryName(cvm.CategoryItemMetadate.Name);
                    }
                    else if (itemsControl.DataContext is DealsCategory category)
                    {
                        section = category.Category;
                    }
                }
                _sectionName = section;
            }
            return _sectionName;
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            _enterTime = DateTime.Now;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            var interval = DateTime.Now - _enterTime;
            if (GetParentItemsControl() != null)
            {
                if (this.DataContext is DealsContentItem item)
                {
                    var codeName = item.CodeName;

                    // The cast truncates, so the hover must last at least one whole second. A
                    // 1.7-second hover gives 1 and is reported with the full interval; a
                    // 0.9-second hover gives 0 and is skipped.
                    if ((int)interval.TotalSeconds > 0)
                    {
                        DealsModuleAnalytics.HoverDeal(GetSectionName(), codeName, interval);
                    }
                }
            }
        }

        /// <summary>
        /// The outer and inner scroll handlers run the same check, so scrolling either viewer can
        /// bring the tile into view.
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
            // An empty or unknown section blocks reporting without setting the latch, so later
            // scrolls try again.
            if (IsAddedToView || string.IsNullOrEmpty(sectionName))
            {
                return;
            }
            if (this.IsInViewport())
            {
                this.IsAddedToView = true;
                DealsModuleAnalytics.ShowDealsTiles(sectionName);
            }
        }

        /// <summary>
        /// Returns true only when the tile's whole rectangle lies inside its virtualizing panel and
        /// also inside the main window's area.
        /// </summary>
        private bool IsInViewport()
        {
            bool isIn = false;
            // Both references are set together on Loaded and cleared together on Unloaded, so this
            // returns false for an unloaded tile.
            if (_warpPanel == null || _stackPanel == null)
            {
                return isIn;
            }
            // The wrap panel is checked first. The stack panel is used only when the wrap panel is
            // gone or is not in the root window.
            _warpPanel.TryGetTarget(out VirtualizingWrapPanel vWarpPanel);
            if (vWarpPanel != null && vWarpPanel.IsInRootWindow() && this.IsInRootWindow())
            {
                // Get element bounds
                Rect elementBounds = this.TransformToVisual(vWarpPanel)
                    .TransformBounds(new Rect(0.0, 0.0, ActualWidth, ActualHeight));

                // Check is inside viewport
                Rect viewportRect = new Rect(0.0, 0.0, vWarpPanel.ActualWidth, vWarpPanel.ActualHeight);
                // Rect.Contains(Rect) requires full containment. In an 800 by 600 panel, a 200 by
                // 150 tile at (700, 100) reaches x = 900, so it is not counted.
                isIn = viewportRect.Contains(elementBounds);
            }
            else
            {
                _stackPanel.TryGetTarget(out VirtualizingStackPanel vStackPanel);
                if (vStackPanel != null && vStackPanel.IsInRootWindow() && this.IsInRootWindow())
                {
                    // Get element bounds
                    Rect elementBounds = this.TransformToVisual(vStackPanel)
                        .TransformBounds(new Rect(0.0, 0.0, ActualWidth, ActualHeight));

                    // Check is inside viewport
                    Rect viewportRect = new Rect(0.0, 0.0, vStackPanel.ActualWidth, vStackPanel.ActualHeight);
                    isIn = viewportRect.Contains(elementBounds);
                }
            }
            // A second test, in main window coordinates, rejects tiles that are inside the panel
            // but extend past the window's edges. When there is no main window, the panel result
            // stands.
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null && isIn)
            {
                // Get element bounds
                Point leftTop = this.TranslatePoint(new Point(0.0, 0.0), mainWindow);
                Point rightBottom = this.TranslatePoint(new Point(ActualWidth, ActualHeight), mainWindow);
                // Check is inside viewport
                isIn = leftTop.X >= 0 && leftTop.Y >= 0
                    && rightBottom.X <= mainWindow.ActualWidth
                    && rightBottom.Y <= mainWindow.ActualHeight;
            }
            return isIn;
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            // Switches the bottom bar between two application resource brushes by key. Unloaded
            // later resets it to black.
            this.DealsBottomBarBackgroundGrid.Background = (Brush)Application.Current.Resources["DealsBottomBarBackgroundHover"];
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            this.DealsBottomBarBackgroundGrid.Background = (Brush)Application.Current.Resources["DealsBottomBarBackground"];
        }

        /// <summary>
        /// Closes and disposes the stream behind a BitmapImage source, then clears Source. An image
        /// whose source is not a BitmapImage is left unchanged.
        /// </summary>
        private void Image_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is NetworkImage image && image.Source is BitmapImage bitmapImage)
            {
                // A BitmapImage with no StreamSource still has its Source cleared below.
                if (bitmapImage.StreamSource != null)
                {
                    bitmapImage.StreamSource.Flush();
                    bitmapImage.StreamSource.Close();
                    bitmapImage.StreamSource.Dispose();
                }
                image.Source = null;
            }
        }
    }
}
