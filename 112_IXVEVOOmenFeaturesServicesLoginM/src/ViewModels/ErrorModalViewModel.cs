/*
 * Backs the error modal by showing a message taken from navigation parameters or a default
 * description. CloseModal publishes the shared modal-close event, and leaving the view resets the
 * message.
 */
using IXVEVO.Omen.Features.Services.Login.Modal.Events;
using IXVEVO.Omen.Features.Services.Login.Modal.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;

namespace IXVEVO.Omen.Features.Services.Login.Modal.ViewModels
{
    public class ErrorModalViewModel : BindableBase, INavigationAware
    {
        private IEventAggregator _eventAggregator;
        private string _errorMessage;
        private string _errorText;

        public string ErrorText
        {
            get { return _errorText; }
            set { SetProperty(ref _errorText, value); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetProperty(ref _errorMessage, value); }
        }

        public bool CustomError { get; set;}

        public string CloseText { get; }

        public DelegateCommand CloseModal { get; set; }

        public ErrorModalViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            CloseText = Properties.Resources.LoginClose.ToUpper();
            CloseModal = new DelegateCommand(CloseModalAction);
        }

        public void CloseModalAction()
        {
            _eventAggregator.GetEvent<CloseCommonModalEvent>().Publish();
            
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A missing or null "message" parameter falls back to the default description, so
            // ErrorMessage is never left null here.
            if (navigationContext.Parameters.TryGetValue("message", out string message) && message != null)
            {
                this.ErrorMessage = message;
            }
            else
            {
                this.ErrorMessage = Properties.Resources.LoginDefaultErrorDesc;
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext) { return true; }
        /// <summary>
        /// The reset means a later navigation that carries no message shows the default text, not
        /// the previous error.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.ErrorMessage = Properties.Resources.LoginDefaultErrorDesc; 
        }
    }
}
