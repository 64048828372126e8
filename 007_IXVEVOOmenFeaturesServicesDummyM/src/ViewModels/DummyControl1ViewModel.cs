/*
 * Bindable view model with no properties, commands or constructor logic.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.ViewModels
{
    public class DummyControl1ViewModel : BindableBase
    {
        public DummyControl1ViewModel()
        {
        }
    }
}
