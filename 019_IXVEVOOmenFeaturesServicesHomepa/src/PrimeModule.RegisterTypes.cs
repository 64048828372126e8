using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views;
using Prism.Ioc;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module
{
    // The other half of PrimeModule (missing from the tree): the views that LoginNavigation, the Prime bar and the
    // rewards module (249) reach by navigation name ("PrimeLogin", "SignIn").
    public partial class PrimeModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<PrimeLogin>();
            containerRegistry.RegisterForNavigation<SignIn>();
        }
    }
}
