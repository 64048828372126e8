/*
 * Shows one large deal tile with an image, title, description and button, and reports analytics
 * about how it is seen and used. On Loaded it sets the discount visibility from a feature toggle
 * and finds the enclosing wrap panel, stack panel and scroll presenters in the visual tree. It
 * subscribes to their ScrollViewers' ScrollChanged events and refreshes its images, and Unloaded
 * undoes the subscriptions and drops those references. After loading, each scroll change rechecks
 * whether the tile lies fully on screen and reports a tile-shown event at most once per instance.
 * Clicks report a click event, and hover time is reported when it reaches at least one whole
 * second.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.NetworkImage;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;
using IXVEVO.Omen.Logger;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfToolkit.Controls;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    public partial class DealsImageLarge : UserControl
    {
        /// <summary>
        /// Set to true once the tile-shown event has been sent, after which InvokeIntoViewGA
        /// returns early; nothing here resets it, so the event goes out at most once per instance.
        /// </summary>
        public bool IsAddedToView
        {
            get; set;
        }

        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        /// <summary>
        /// True only after the Loaded handler has finished all its awaits; the scroll handlers
        /// ignore events until then, and Unloaded clears it first so later scroll events are
        /// ignored.
        /// </summary>
        private bool IsLoadedItem
        {
            get; set;
        }

        /// <summary>
        /// Dependency properties let XAML bind the tile's text, image and button link; the CLR
        /// wrappers only forward to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty ImageUrlProperty = DependencyProperty.Register("ImageUrl", typeof(string), typeof(DealsImageLarge));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(DealsImageLarge));
        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register("ButtonText", typeof(string), typeof(DealsImageLarge));
        public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register("DescriptionText", typeof(string), typeof(DealsImageLarge));
        public static readonly DependencyProperty ButtonUrlProperty = DependencyProperty.Register("ButtonUrl", typeof(string), typeof(DealsImageLarge));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }
        public string DescriptionText
        {
            get { return (string)GetValue(DescriptionTextProperty); }
            set { SetValue(DescriptionTextProperty, value); }
        }
        public string ButtonUrl
        {
            get { return (string)GetValue(ButtonUrlProperty); }
            set { SetValue(ButtonUrlProperty, value); }
        }

        /// <summary>
        /// Defaults to Collapsed, so the discount UI stays hidden until the Loaded handler consults
        /// the feature toggle.
        /// </summary>
        public static readonly DependencyProperty ShowDiscountFeatureProperty = DependencyProperty.Register("ShowDiscountFeature", typeof(Visibility), typeof(DealsImageLarge), new PropertyMetadata(Visibility.Collapsed));

        public Visibility ShowDiscountFeature
        {
            get { return (Visibility)GetValue(ShowDiscountFeatureProperty); }
            set { SetValue(ShowDiscountFeatureProperty, value); }
        }

        /// <summary>
        /// Nearest ancestor panels found on Loaded; IsInViewport measures the tile against the wrap
        /// panel if one exists, otherwise against the stack panel.
        /// </summary>
        private VirtualizingWrapPanel _warpPanel;
        private StackPanel _stackPanel;

        /// <summary>
        /// The presenter directly above the tile and the next presenter above that one, so
        /// scrolling in either an inner or an outer ScrollViewer retriggers the visibility check.
        /// </summary>
        private ScrollContentPresenter _scrollContentPresenter;
        private ScrollContentPresenter _parentScrollContentPresenter;

        /// <summary>
        /// Stamped on mouse enter and subtracted on mouse leave to get the hover duration.
        /// </summary>
        private DateTime _enterTime;

        public DealsImageLarge()
        {
            InitializeComponent();
            // Loaded and Unloaded can fire more than once as the control enters and leaves the
            // visual tree, so the handlers pair every subscription with an unsubscription.
            Loaded += DealsImage_Loaded;
            Unloaded += DealsImageOld_Unloaded;
        }

        private async void DealsImage_Loaded(object sender, RoutedEventArgs e)
        {
            //Show discount in control.
            ShowDiscountFeature = FeatureToggle.Instance.ShouldEnableDealsDiscount() ? Visibility.Visible : Visibility.Collapsed;

            _warpPanel = dealsImage.GetVisualParent<VirtualizingWrapPanel>();
            _stackPanel = dealsImage.GetVisualParent<StackPanel>();

            _scrollContentPresenter = dealsImage.GetVisualParent<ScrollContentPresenter>();
            _parentScrollContentPresenter = _scrollContentPresenter.GetVisualParent<ScrollContentPresenter>();

            // Subscriptions are made only for presenters that were found; Unloaded looks up the
            // ScrollViewer again from the same presenter to detach the handler.
            if (_scrollContentPresenter != null)
            {
                _scrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged += ScrollOwner_ScrollChanged;
            }
            if (_parentScrollContentPresenter != null)
            {
                _parentScrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged += ParentScrollOwner_ScrollChanged;
            }

            // Checks visibility once immediately, because a tile that is already on screen may
            // never receive a scroll event; this direct call does not depend on IsLoadedItem.
            InvokeIntoViewGA();

            // An image with no source is first loaded from its ImageUrl; both images are then
            // passed through the network image refresh.
            if (image.Source == null)
            {
                await image.RefreshImage(image.ImageUrl);
            }

            await NetworkImage.RefreshNetworkImageSource(image);
            await NetworkImage.RefreshNetworkImageSource(platformImage);

            // Set only after the image refreshes complete, so scroll events that arrive while they
            // are still running are ignored.
            IsLoadedItem = true;
        }

        private void DealsImageOld_Unloaded(object sender, RoutedEventArgs e)
        {
            IsLoadedItem = false;
            if (_scrollContentPresenter != null)
            {
                _scrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged -= ScrollOwner_ScrollChanged;
                _scrollContentPresenter = null;
            }
            if (_parentScrollContentPresenter != null)
            {
                _parentScrollContentPresenter.GetVisualParent<ScrollViewer>().ScrollChanged -= ParentScrollOwner_ScrollChanged;
                _parentScrollContentPresenter = null;
            }

            // Dropping the panel references means IsInViewport returns false until the next Loaded
            // finds them again.
            _stackPanel = null;
            _warpPanel = null;
        }

        private void DealsItemBorderMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            InvokeClickDealGA();
        }

        //event for custom button.
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            InvokeClickDealGA();
        }

        /// <summary>
        /// Resolves the section name from the nearest ItemsControl's DataContext on every click
        /// instead of using the cache. Category names are mapped to English names through
        /// DealsContentHelper, a DealsCategory supplies its Category directly, and any other
        /// context leaves the section null. Any exception thrown while building or sending the
        /// event is swallowed, so analytics cannot break the click.
        /// </summary>
        private void InvokeClickDealGA()
        {
            try
            {
                var itemsControl = this.TryFindParent<ItemsControl>();
                if (itemsControl != null)
                {
                    var dealsContent = this.DataContext as DealsContentItem;

                    string sectionName = null;
                    if (itemsControl.DataContext is AllCategoryItem allCategory)
                    {
                        sectionName = DealsContentHelper.GetCategoryEnglishNameByCategoryName(allCategory.Name);
                    }
                    else if (itemsControl.DataContext is CategoryItemViewModel categoryDataItem)
                    {
                        sectionName = DealsContentHelper.GetCategoryEnglishNameByCategoryName(categoryDataItem?.CategoryItemMetadate?.Name);
                    }
                    else if (itemsControl.DataContext is DealsCategory item)
                    {
                        sectionName = item.Category;
                    }
                    var dealName = dealsContent.CodeName;
                    DealsModuleAnalytics.ClickDeal(sectionName, dealName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Cached after the first successful lookup; a null result is not stored, so the lookup is
        /// tried again on the next call.
        /// </summary>
        private ItemsControl _itemsControl;
        private ItemsControl GetParentItemsControl()
        {
            if (_itemsControl == null)
            {
               _itemsControl = this.TryFindParent<ItemsControl>();
            }
            return _itemsControl;
        }

        /// <summary>
        /// Cached section name; while it is null, each call resolves it again from the parent
        /// ItemsControl.
        /// </summary>
        private string _sectionName;

        private string GetSectionName()
        {
            if (_sectionName == null)
            {
                var itemsControl = GetParentItemsControl();
                if (itemsControl == null)
                {
                    return null;
                }

                string sectionName = null;
                // GetParentItemsControl can return null, and then no section name is resolved
                // and nothing is cached.
                if (itemsControl.DataContext is AllCategoryItem allCategory)
                {
                    sectionName = DealsContentHelper.GetCategoryEnglishNameByCategoryName(allCategory.Name);
                }
                else if (itemsControl.DataContext is CategoryItemViewModel categoryDataItem)
                {
                    sectionName = DealsContentHelper.GetCategoryEnglishNameByCategoryName(categoryDataItem.CategoryItemMetadate.Name);
                }
                else if(itemsControl.DataContext is DealsCategory item)
                {
                    sectionName = item.Category;
                }
                // If no DataContext type matched, null is stored here, which keeps the cache
                // empty, so the next call tries again.
                _sectionName = sectionName;
                return sectionName;
            }

            return _sectionName;
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            _enterTime = DateTime.Now;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            TimeSpan hoverSeconds = DateTime.Now - _enterTime;
            var itemsControl = GetParentItemsControl();
            if (itemsControl != null)
            {
                if (this.DataContext is DealsContentItem dealsContent)
                {
                    var dealName = dealsContent.CodeName;
                    // The cast truncates: a 1.8 s hover gives 1 and is sent with the full
                    // TimeSpan, while a 0.9 s hover gives 0 and is dropped.
                    if ((int)hoverSeconds.TotalSeconds > 0)
                    {
                        DealsModuleAnalytics.HoverDeal(GetSectionName(), dealName, hoverSeconds);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the outer ScrollViewer; it does the same check as ScrollOwner_ScrollChanged.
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

            // A tile whose section name is null or empty is never reported, but the check repeats
            // on every scroll because IsAddedToView stays false.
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
        /// Two stages. First, the tile's bounds, transformed into the panel's coordinates, must lie
        /// wholly inside the panel's own rectangle. Second, the tile's corners, translated into
        /// main window coordinates, must fall within the window's ActualWidth and ActualHeight. For
        /// example, a 200x100 tile at window point (50, 700) in a window 768 high gives a bottom Y
        /// of 800, so it counts as not visible. If neither panel is usable, the result stays false
        /// and the window test is skipped.
        /// </summary>
        private bool IsInViewport()
        {
            bool isInScroll = false;
            if (_warpPanel != null && _warpPanel.IsInRootWindow() && this.IsInRootWindow())
            {
                // TransformToVisual needs both elements in the same visual tree, which the
                // IsInRootWindow checks above are there to ensure.
                var relativeRect = this.TransformToVisual(_warpPanel).TransformBounds(new Rect(0, 0, this.ActualWidth, this.ActualHeight));

                var sectionRect = new Rect(0, 0, _warpPanel.ActualWidth, _warpPanel.ActualHeight);
                isInScroll = sectionRect.Contains(relativeRect);
            }
            else if (_stackPanel != null && _stackPanel.IsInRootWindow() && this.IsInRootWindow())
            {
                var relativeRect = this.TransformToVisual(_stackPanel).TransformBounds(new Rect(0, 0, this.ActualWidth, this.ActualHeight));

                var sectionRect = new Rect(0, 0, _stackPanel.ActualWidth, _stackPanel.ActualHeight);
                isInScroll = sectionRect.Contains(relativeRect);
            }

            var window = Application.Current.MainWindow;
            if (window != null && isInScroll)
            {
                Point upper_left = this.TranslatePoint(new Point(0, 0), window);
                Point down_right = this.TranslatePoint(new Point(this.ActualWidth, this.ActualHeight), window);
                isInScroll = upper_left.X >= 0 && upper_left.Y >= 0 && down_right.X <= window.ActualWidth && down_right.Y <= window.ActualHeight;
            }
            return isInScroll;
        }

        /// <summary>
        /// Swaps the bottom bar's background between two application-level brushes on mouse enter
        /// and mouse leave.
        /// </summary>
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            DealsBottomBarBackgroundGrid.Background = (System.Windows.Media.Brush)Application.Current.Resources["DealsBottomBarBackgroundHover"];
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            DealsBottomBarBackgroundGrid.Background = (System.Windows.Media.Brush)Application.Current.Resources["DealsBottomBarBackground"];
        }
    }
}
