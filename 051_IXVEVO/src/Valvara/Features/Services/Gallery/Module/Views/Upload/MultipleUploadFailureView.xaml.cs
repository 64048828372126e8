/*
 * Shows upload failures as a Prism navigation target that accepts any request and takes its data
 * context from the navigation parameters.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Gallery.Common;
using IXVEVO.Omen.Core.Logger;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for MultipleUploadFailureView.xaml
    /// </summary>
    public partial class MultipleUploadFailureView : UserControl, INavigationAware
    {
        public MultipleUploadFailureView()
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
            // Replaces any inherited context with the object passed under DATA_CONTEXT, as it is
            // and with no type check, so bindings work against whatever the caller supplied.
            this.DataContext = navigationContext.Parameters["DATA_CONTEXT"];
        }
        #endregion
    }
}
