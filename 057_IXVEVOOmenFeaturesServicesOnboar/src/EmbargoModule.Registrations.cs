using IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Models;
using IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Views;
using Prism.Ioc;

namespace IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module
{
    public partial class EmbargoModule
    {
        /// <summary>
        /// Registers the notice view under "EmbargoControl", the name the check handler navigates to,
        /// and the model and handler that OnInitialized and the view model resolve.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IEmbargoControlModel, EmbargoControlModel>();
            containerRegistry.RegisterSingleton<EmbaroCheckHandler>();
            containerRegistry.RegisterForNavigation<EmbargoControl, EmbargoControlViewModel>();
        }
    }
}
