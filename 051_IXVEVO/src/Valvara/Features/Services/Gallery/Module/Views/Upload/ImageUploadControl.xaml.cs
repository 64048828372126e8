/*
 * Hosts the image upload view as a Prism navigation target. The view model's NeedLoaded flag is
 * switched on while the view is navigated to and off when it is navigated away from. A button
 * shows and hides the multiple-upload panel.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    public partial class ImageUploadControl : UserControl, INavigationAware
    {
        public ImageUploadControl()
        {
            InitializeComponent();
        }

        #region Prism API
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            var vm = this.DataContext as ImageUploadControlViewModel;
            // Nothing happens when the data context is not an ImageUploadControlViewModel.
            if (vm != null)
                vm.NeedLoaded = false;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var vm = this.DataContext as ImageUploadControlViewModel;
            if (vm != null)
                vm.NeedLoaded = true;
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Switches between Visible and Collapsed; a panel that is Hidden becomes Visible.
            this.MultipleUploadView.Visibility = (this.MultipleUploadView.Visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
