using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels
{
    /// <summary>
    /// View model of the home page; the system information view keeps the one it was built with.
    /// </summary>
    public class HomeControlViewModel : BindableBase
    {
    }
}
