/*
 * Has the same navigation code as UploadFailureView. The existing instance is reused for every
 * request, and OnNavigatedTo binds whatever object arrives under the DATA_CONTEXT parameter key as
 * its data context.
 */
using System.Windows.Controls;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for UploadFailureViewV2.xaml
    /// </summary>
    public partial class UploadFailureViewV2 : UserControl, INavigationAware
    {
        public UploadFailureViewV2()
        {
            InitializeComponent();
        }
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            DataContext = navigationContext.Parameters["DATA_CONTEXT"];
        }
    }
}
