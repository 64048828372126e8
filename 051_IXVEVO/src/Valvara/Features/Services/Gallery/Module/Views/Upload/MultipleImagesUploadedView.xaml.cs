/*
 * Registers the control as a Prism navigation target whose navigation callbacks do nothing, so the
 * control keeps whatever data context it already has.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Gallery.Common;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Logger;
using Prism.Regions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    public partial class MultipleImagesUploadedView : UserControl, INavigationAware
    {
        public MultipleImagesUploadedView()
        {
            InitializeComponent();
        }

        #region Prism API
        /// <summary>
        /// Always true, so Prism reuses an existing instance instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }
        #endregion
    }
}
