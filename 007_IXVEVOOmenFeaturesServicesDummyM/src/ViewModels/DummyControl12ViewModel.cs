/*
 * Bindable view model with no properties, commands or constructor logic.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.ViewModels
{
    public class DummyControl12ViewModel : BindableBase
    {
        public DummyControl12ViewModel()
        {
        }
    }
}
