/*
 * Navigation target for the task-light lighting mode. It accepts every navigation request, does
 * nothing on arrival or departure, and holds no state or commands of its own.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public class TaskLightLightingControlViewModel : BindableBase, INavigationAware
    {
        #region Interface
        public void OnNavigatedTo(NavigationContext navigationContext)
        {            
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion
    }
}
