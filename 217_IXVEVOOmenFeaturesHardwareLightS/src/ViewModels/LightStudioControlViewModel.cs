/*
 * View model for the light studio view; it keeps the injected model but exposes no properties.
 */
using IXVEVO.Omen.Features.Hardware.LightStudio.Module.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Hardware.LightStudio.Module.ViewModels
{
    public class LightStudioControlViewModel : BindableBase
    {
        private ILightStudioControlModel _model;

        public LightStudioControlViewModel(
            ILightStudioControlModel model)
        {
            _model = model;
        }
    }
}
