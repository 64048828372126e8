using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views;
using IXVEVO.Omen.Features.Services.Profiles.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Module.Views;
using Prism.Ioc;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module
{
    // The other half of PrimeModule (missing from the tree): the views that LoginNavigation, the Prime bar and the
    // rewards module (249) reach by navigation name ("PrimeLogin", "SignIn"), the Prime bar's view model and the
    // profile manager dialog ("ProfilesView") that the shell opens for ShowProfileManagerEvent.
    public partial class PrimeModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<PrimeLogin>();
            containerRegistry.RegisterForNavigation<SignIn>();
            containerRegistry.RegisterDialog<ProfilesView, ProfilesViewModel>();
            ViewModelLocationProvider.Register<PrimeBarControlV2, PrimeBarControlViewModel>();
        }
    }
}
