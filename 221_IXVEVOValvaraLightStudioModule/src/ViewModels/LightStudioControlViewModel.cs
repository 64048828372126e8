using IXVEVO.Valvara.LightStudioModule.Models;
using Prism.Mvvm;

namespace IXVEVO.Valvara.LightStudioModule.ViewModels
{
    public class LightStudioControlViewModel :BindableBase
    {
        /// <summary>
        /// Model injected by the container; registered as a singleton by the module.
        /// </summary>
        ILightStudioControlModel _model;
        public LightStudioControlViewModel(ILightStudioControlModel model)
        {
            _model = model;
        }
    }
}
