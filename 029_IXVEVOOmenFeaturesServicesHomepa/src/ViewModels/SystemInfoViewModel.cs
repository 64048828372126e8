using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels
{
    /// <summary>
    /// View model of the system information view; it reads the home page view model that the last
    /// SystemInfo view stored.
    /// </summary>
    public class SystemInfoViewModel : BindableBase
    {
        internal static HomeControlViewModel _homeControlV2ViewModel;
    }
}
