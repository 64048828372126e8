/*
 * Code-behind for the featured-deals carousel that sends analytics for two banner slots. When a
 * slot grid loads, a "shown" event is sent, and when the mouse enters it, a "hover" event is sent.
 * The first grid maps to BannerBig and the second to BannerSmall, both read from the grid's
 * CarouselViewModel DataContext. A border resize handler keeps a rounded clip in step with the
 * border's size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    /// <summary>
    /// CarouselView.xaml 的交互逻辑
    /// </summary>
    public partial class CarouselView : UserControl
    {
        public CarouselView()
        {
            InitializeComponent();
        }

        private void GridSecondtem_MouseEnter(object sender, MouseEventArgs e)
        {
            InvokeFeaturedDealHover(this.GetViewModel(sender)?.BannerSmall);
        }

        private void GridFirstItem_MouseEnter(object sender, MouseEventArgs e)
        {
            InvokeFeaturedDealHover(this.GetViewModel(sender)?.BannerBig);
        }

        private void GridFirstItem_Loaded(object sender, RoutedEventArgs e)
        {
            InvokeFeaturedDealLoaded(this.GetViewModel(sender)?.BannerBig);
        }

        private void GridSecondtem_Loaded(object sender, RoutedEventArgs e)
        {
            InvokeFeaturedDealLoaded(this.GetViewModel(sender)?.BannerSmall);
        }

        /// <summary>
        /// Returns null when the sender is not a Grid or its DataContext is not a
        /// CarouselViewModel. The callers then pass a null item, and nothing is reported.
        /// </summary>
        private CarouselViewModel GetViewModel(object sender)
        {
            return (sender as Grid)?.DataContext is CarouselViewModel vm ? vm : null;
        }

        private void InvokeFeaturedDealLoaded(Core.Common.CloudService.DealsContentItem item)
        {
            string name = item?.CodeName;
            // A missing banner or a banner with no CodeName is skipped, so only named deals reach
            // analytics.
            if (name != null)
            {
                DealsModuleAnalytics.FeaturedDealShown(name);
            }
        }

        private void InvokeFeaturedDealHover(Core.Common.CloudService.DealsContentItem item)
        {
            string name = item?.CodeName;
            if (name != null)
            {
                DealsModuleAnalytics.FeaturedDealHover(name);
            }
        }

        private void Border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Border border = sender as Border;
            // A clip geometry does not follow the element's size, so it is rebuilt at every size
            // change with a fixed 8-pixel corner radius. A 300 by 200 border gets a 300 by 200
            // rounded clip.
            border.Clip = new RectangleGeometry { Rect = new Rect(0, 0, border.ActualWidth, border.ActualHeight), RadiusX = 8, RadiusY = 8 };
        }
    }
}
