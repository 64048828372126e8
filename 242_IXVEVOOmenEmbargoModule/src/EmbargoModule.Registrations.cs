using IXVEVO.Omen.EmbargoModule.Models;
using IXVEVO.Omen.EmbargoModule.ViewModels;
using IXVEVO.Omen.EmbargoModule.Views;
using Prism.Ioc;

namespace IXVEVO.Omen.EmbargoModule
{
    public partial class EmbargoModule
    {
        /// <summary>
        /// Registers the notice view for navigation by its name and the model its view model takes.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IEmbargoControlModel, EmbargoControlModel>();
            containerRegistry.RegisterForNavigation<EmbargoControl, EmbargoControlViewModel>();
        }
    }
}
