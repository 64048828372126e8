/*
 * Loads the system info view and stores the given HomeControlViewModel in a static field of
 * SystemInfoViewModel, so the latest instance created sets it for every user of that field.
 */
using IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    public partial class SystemInfo : UserControl
    {
        public SystemInfo(HomeControlViewModel _vm)
        {
            InitializeComponent();
            SystemInfoViewModel._homeControlV2ViewModel = _vm;
        }
    }
}
