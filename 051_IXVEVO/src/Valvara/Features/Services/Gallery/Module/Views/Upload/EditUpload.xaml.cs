/*
 * Code-behind for the upload edit form. It blocks a leading space in the wallpaper title, reports
 * hovers over the title and game-name tooltips to analytics, and on Prism navigation passes the
 * GalleryUploadData sent under EDIT_OBJECT to the view's EditUploadViewModel. The view model is
 * read from the existing DataContext, so that context must be set before navigation reaches this
 * view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Prism.Regions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    public partial class EditUpload : UserControl, INavigationAware
    {
        public EditUpload()
        {
            InitializeComponent();
        }

        /// <summary>
        /// you shouldn't be able to start your title with spaces. this will prevent that from happening.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WallpaperTitleText_SpacebarHandler(object sender, KeyEventArgs e)
        {
            // Marking the key handled drops a space only while the box is empty; spaces after the
            // first character pass through, and pasted text is not filtered by this key handler.
            if (e.Key == Key.Space && ((TextBox)this.wallpaperTitleText).Text.Length == 0)
            {
                e.Handled = true;
            }
        }

        private void GameNameToolTip_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Each hover is logged under a new random GUID, so repeated hovers are recorded as
            // separate events with a value of 0.
            AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(),
                    nameof(AnalyticsEventCategoryNames.HPOGUploads),
                    nameof(AnalyticsEventActionNames.HPOGUploadsGameTitleToolTipEnter),
                    nameof(AnalyticsEventLabelNames.HoverEvent), 0, false);
        }

        private void WallpaperTitleToolTip_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(),
                    nameof(AnalyticsEventCategoryNames.HPOGUploads),
                    nameof(AnalyticsEventActionNames.HPOGUploadsWallpaperTitleToolTipEnter),
                    nameof(AnalyticsEventLabelNames.HoverEvent), 0, false);
        }

        #region Prism API
        /// <summary>
        /// Returning true makes Prism reuse this existing instance for any navigation request aimed
        /// at this view.
        /// </summary>
        bool INavigationAware.IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        void INavigationAware.OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The cast and the parameter lookup are not checked, so the DataContext must be an
            // EditUploadViewModel and EDIT_OBJECT must hold a GalleryUploadData when the view is
            // navigated to.
            var vm = this.DataContext as EditUploadViewModel;
            vm.EditObject = (GalleryUploadData)navigationContext.Parameters["EDIT_OBJECT"];
        }
        #endregion
    }
}
