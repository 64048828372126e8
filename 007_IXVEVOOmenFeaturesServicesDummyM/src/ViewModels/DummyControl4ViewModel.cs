/*
 * Bindable view model with no properties; its constructor sets nothing.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Dummy.Module.ViewModels
{
    public class DummyControl4ViewModel : BindableBase
    {
        public DummyControl4ViewModel()
        {
        }
    }
}
