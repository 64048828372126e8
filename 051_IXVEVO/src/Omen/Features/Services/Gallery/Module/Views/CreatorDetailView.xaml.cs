/*
 * Wires a creator detail page to its view model through Prism navigation and to the scroll viewer
 * inside the wallpaper items control. OnNavigatedTo takes the view model from the DATA_CONTEXT
 * parameter and subscribes to its reset-scroll event, which OnResetScrollViewToHome answers by
 * scrolling to the top, and Unloaded removes that subscription. Loaded finds the scroll viewer by
 * taking the items control's first visual child as a Border and that Border's Child as a
 * ScrollViewer, so the template must already be applied.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
    using Prism.Regions;

    /// <inheritdoc cref="UserControl" />
    /// <summary>
    /// Interaction logic for CreatorDetailView.xaml
    /// </summary>
    public partial class CreatorDetailView : INavigationAware
    {
        /// <inheritdoc />
        public CreatorDetailView()
        {
            this.InitializeComponent();
            this.Unloaded += this.CreatorDetailView_Unloaded;
            this.Loaded += this.CreatorDetailView_Loaded;
        }

        private void CreatorDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            Border tempBorder = VisualTreeHelper.GetChild(this.itemsControlWallpaperCollection, 0) as Border;
            if (tempBorder != null)
            {
                (tempBorder.Child as ScrollViewer).ScrollChanged += this.ScrollViewer_ScrollChanged;
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sv = sender as ScrollViewer;
            if (sv == null)
            {
                return;
            }

            // Worked example: with ScrollableHeight 500, reaching offset 500 moves the view to
            // 498.9. The ScrollChanged raised by that move sees 498.9 and leaves it alone, so the
            // view never rests at the exact bottom.
            if (sv.VerticalOffset == sv.ScrollableHeight)
            {
                sv.ScrollToVerticalOffset(sv.ScrollableHeight - 1.1);
            }
        }

        private void CreatorDetailView_Unloaded(object sender, RoutedEventArgs e)
        {
            CommonWallpapersViewModel model = this.DataContext as CommonWallpapersViewModel;
            if (model != null)
            {
                model.ResetScrollViewToHomeEvent -= this.OnResetScrollViewToHome;
            }
        }

        /// <inheritdoc />
        public void OnResetScrollViewToHome(object s, System.EventArgs e)
        {
            Border tempBorder = VisualTreeHelper.GetChild(this.itemsControlWallpaperCollection, 0) as Border;
            if (tempBorder != null)
            {
                (tempBorder.Child as ScrollViewer)?.ScrollToHome();
            }
        }

        /// <inheritdoc />
        public bool IsNavigationTarget(Prism.Regions.NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation to this view
            // instead of creating a new one.
            return true;
        }

        /// <inheritdoc />
        public void OnNavigatedFrom(Prism.Regions.NavigationContext navigationContext)
        {
        }

        /// <inheritdoc />
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            AuthorInfoViewModel args = navigationContext.Parameters["DATA_CONTEXT"] as AuthorInfoViewModel;
            // A missing or differently typed parameter keeps the current DataContext, and the
            // subscription below then uses that DataContext.
            if (args != null)
            {
                this.DataContext = args;
            }

            AuthorInfoViewModel model = this.DataContext as AuthorInfoViewModel;
            if (model != null)
            {
                model.ResetScrollViewToHomeEvent += this.OnResetScrollViewToHome;
            }
        }
    }
}
