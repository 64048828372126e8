/*
 * Backs the no-network view. Its close command publishes "navToClose" on NavEvent, which the
 * dialog host turns into a close request. It accepts any navigation and does nothing when
 * navigated to or from.
 */
using OmenFeedback.Events;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace OmenFeedback.ViewModels
{
    public class NoNetworkControlViewModel : BindableBase, INavigationAware
    {
        public DelegateCommand CloseCommand { get; set; }

        private readonly Prism.Events.IEventAggregator _eventAggregator;

        public NoNetworkControlViewModel(Prism.Events.IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            CloseCommand = new DelegateCommand(CloseCommandExecute);
        }

        public void CloseCommandExecute()
        {
            _eventAggregator.GetEvent<NavEvent>().Publish("navToClose");
        }

        /// <summary>
        /// Returning true lets Prism reuse an existing instance for any navigation request.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
          
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            
        }
    }
}
