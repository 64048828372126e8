/*
 * Backs a simple error modal that shows one message and a close button. Each navigation to it
 * reads the "message" parameter, falling back to the default login error description when it is
 * absent or null. Closing publishes ModalCloseEvent for the host to dismiss the modal, and
 * navigating away resets the message to the default. IsNavigationTarget returns true, so Prism
 * reuses the same instance each time.
 */
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// Generic error displayed very simply for when we have no retry mechanism
    /// loaded with an error description to relay to the user
    /// </summary>
    public class ErrorModalViewModel : BindableBase,
                                       INavigationAware
    {
        private string _errorMessage;
        private IEventAggregator _eventAggregator;
        private string _errorText;

        public string ErrorText
        {
            get
            {
                return _errorText;
            }

            set
            {
                SetProperty(ref _errorText, value);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                SetProperty(ref _errorMessage, value);
            }
        }

        public bool CustomError { get; set; }

        public string CloseText { get; }

        public DelegateCommand CloseModal { get; set; }

        public ErrorModalViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            // Computed once in the constructor, so the label keeps the casing and culture of that
            // moment.
            CloseText = Resources.LoginClose.ToUpper();
            CloseModal = new DelegateCommand(CloseModalAction);
        }

        public void CloseModalAction()
        {
            _eventAggregator.GetEvent<ModalCloseEvent>().Publish();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // TryGetValue<string> fails when the key is missing or its value is not a string; that
            // case and a null string both fall through to the default text.
            if (navigationContext.Parameters.TryGetValue("message", out string errorMessage) && errorMessage != null)
            {
                ErrorMessage = errorMessage;
            }
            else
            {
                ErrorMessage = Resources.LoginDefaultErrorDesc;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Clears the last message when leaving, so the instance holds the default text until
            // the next navigation supplies one.
            ErrorMessage = Resources.LoginDefaultErrorDesc;
        }
    }
}
