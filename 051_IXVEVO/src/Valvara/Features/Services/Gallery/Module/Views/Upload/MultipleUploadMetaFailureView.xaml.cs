/*
 * Makes the metadata failure view a Prism navigation target that accepts any request and does
 * nothing when navigated to or from, so it keeps the data context it inherits.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Logger;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for MultipleUploadMetaFailureView.xaml
    /// </summary>
    public partial class MultipleUploadMetaFailureView : UserControl, INavigationAware
    {
        public MultipleUploadMetaFailureView()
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

        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
        #endregion
    }
}
