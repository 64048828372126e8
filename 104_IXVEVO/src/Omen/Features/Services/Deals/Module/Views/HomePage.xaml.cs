/*
 * Sends left and right scroll clicks on the category rows to analytics with the category's English
 * name, and sets the dashboard margin once the page loads.
 */
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    /// <summary>
    /// Interaction logic for HomePage
    /// </summary>
    public partial class HomePage : UserControl
    {
        public HomePage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Only senders whose DataContext is an AllCategoryItem are reported; any other sender is
        /// ignored.
        /// </summary>
        private void LoopItemsControl_LeftScrollButtonClick(object sender, RoutedEventArgs e)
        {
            var itemController = sender as FrameworkElement;
            if (itemController != null)
            {
                if (itemController.DataContext is AllCategoryItem item)
                {
                    // The first argument is true for a left scroll here and false in the
                    // right-scroll handler below.
                    DealsModuleAnalytics.ScrollTiles(true, DealsContentHelper.GetCategoryEnglishNameByCategoryName(item.Name));
                }
            }

        }

        private void LoopItemsControl_RightScrollButtonClick(object sender, RoutedEventArgs e)
        {
            var itemController = sender as FrameworkElement;
            if (itemController != null)
            {
                if (itemController.DataContext is AllCategoryItem item)
                {
                    DealsModuleAnalytics.ScrollTiles(false, DealsContentHelper.GetCategoryEnglishNameByCategoryName(item.Name));
                }
            }
        }

        /// <summary>
        /// The margin is set only on Loaded, so a later change to ShowDiscountFeature is not
        /// reflected until the page loads again.
        /// </summary>
        private void HomeDashboard_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is Module.ViewModels.HomePageViewModel homePageViewModel)
            {
                if ((DataContext as HomePageViewModel).ShowDiscountFeature == true)
                {
                    // The wider margin, 26 left and 13 right, applies when the discount feature is
                    // shown; otherwise only a 16 px left margin is used.
                    HomeDashboard.Margin = new Thickness(26, 0, 13, 0);
                }
                else
                {
                    HomeDashboard.Margin = new Thickness(16, 0, 0, 0);
                }
            }
        }
    }
}
