/*
 * Bindable view model that keeps the light studio model passed to its constructor, which the
 * module registers as a singleton.
 */
using IXVEVO.Omen.LightStudioModule.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.LightStudioModule.ViewModels
{
    public class LightStudioControlViewModel :BindableBase
    {
        ILightStudioControlModel _model;
        public LightStudioControlViewModel(ILightStudioControlModel model)
        {
            _model = model;
        }
    }
}
