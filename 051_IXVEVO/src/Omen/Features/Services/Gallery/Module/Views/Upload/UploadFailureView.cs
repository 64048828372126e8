/*
 * A Prism navigation view for an upload failure. Because IsNavigationTarget returns true, the
 * region reuses one instance. Each navigation to it replaces its data context with the object
 * passed under the DATA_CONTEXT parameter key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for UploadFailureView.xaml
    /// </summary>
    public partial class UploadFailureView : UserControl, INavigationAware
    {
        public UploadFailureView()
        {
            InitializeComponent();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is cleared on leaving, so the last data context stays until the next navigation
        /// replaces it.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            DataContext = navigationContext.Parameters["DATA_CONTEXT"];
        }
    }
}
