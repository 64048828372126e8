using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Linq;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// Region-navigated view that shows a network error message. Its close command publishes
    /// ModalCloseEvent and does not close itself.
    /// </summary>
    public class UnavailableNetworkModalViewModel : BindableBase, INavigationAware
    {
        private IEventAggregator _eventAggregator;

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetProperty(ref _errorMessage, value); }
        }

        public DelegateCommand CloseModal { get; set; }

        public string CloseText { get; } = Resources.LoginClose.ToUpper();

        public UnavailableNetworkModalViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            CloseModal = new DelegateCommand(CloseModalAction);
        }

        private void CloseModalAction()
        {
            _eventAggregator.GetEvent<ModalCloseEvent>().Publish();
        }

        /// <summary>
        /// Called when the Regions Framework navigates to this ViewModel
        /// </summary>
        /// <param name="navigationContext">
        /// The navigation context. This is the context of the current navigation not the context of the destination view/viewmodel.
        /// The navigation context is provided to every object that implements Prism.Regions.INavigationAware.
        /// </param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // pull the prompt parameter from the navigation context, or set the default value otherwise
            if (navigationContext.Parameters.TryGetValue("message", out string navigatedTitle) && navigatedTitle !=  null)
            {
                ErrorMessage = navigatedTitle;
            }
            else 
            {
                ErrorMessage = Resources.LoginDefaultErrorDesc;
            }
        }

        /// <summary>
        /// Always true, so the region reuses this instance for every navigation.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Called when the Regions Framework navigates away from this ViewModel.
        /// </summary>
        /// <param name="navigationContext">
        /// The navigation context. This is the context of the current navigation not the context of the destination view/viewmodel.
        /// The navigation context is provided to every object that implements Prism.Regions.INavigationAware.
        /// </param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Resets to the default on leaving, so a later visit with no message does not show
            // stale text.
            ErrorMessage = Resources.LoginDefaultErrorDesc;
        }
    }
}
