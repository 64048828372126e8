/*
 * Exposes an ApplyCommand for binding, created once in the constructor, and keeps the injected
 * region manager.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class OCCStackSelectViewModel : BindableBase
    {
      public DelegateCommand ApplyCommand { get; set; }
      IRegionManager _regionManager;

      public OCCStackSelectViewModel(IRegionManager regionManager)
      {
          _regionManager = regionManager;
          ApplyCommand = new DelegateCommand(ApplyExecute);

      }
      private void ApplyExecute()
      {
      }
    }
}
