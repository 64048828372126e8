/*
 * Bindable view model with no properties; its constructor sets nothing.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.ViewModels
{
    public class PresetControl1ViewModel : BindableBase
    {
        public PresetControl1ViewModel()
        {
        }
    }
}
