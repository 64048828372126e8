/*
 * Backs the sign-out confirmation modal. It exposes resource texts, with the button labels
 * upper-cased, and two commands that only publish aggregator events. Cancel publishes
 * ModalCloseEvent and sign-out publishes ModalSignOutEvent, so closing the modal and signing out
 * are carried out by the subscribers of those events.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// Modal that shows the sign out prompt and signout button.
    /// </summary>
    public class SignOutModalViewModel : BindableBase, INavigationAware
    {
        private IEventAggregator _eventAggregator;
        private IDialogService _dialogService;

        public string BTN_Cancel { get; }
        public string BTN_SignOut { get; }
        public string SignOut_prompt_1 { get; }
        public string SignOut_prompt_2 { get; }

        public DelegateCommand CloseModal { get; set; }
        public DelegateCommand LogoutCommand { get; set; }

        /// <summary>
        /// Internal, so instances are created from within this assembly; the text properties are
        /// fixed here and have no setters.
        /// </summary>
        internal SignOutModalViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;

            BTN_Cancel = Resources.Text_Cancel.ToUpper();
            BTN_SignOut = Resources.Text_Sign_Out.ToUpper();
            SignOut_prompt_1 = Resources.SignOutTopText;
            SignOut_prompt_2 = Resources.UnifiedSignOutBottomText;           

            CloseModal = new DelegateCommand(CloseModalAction);
            LogoutCommand = new DelegateCommand(LogoutExecuteAsync);
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
        }

        public void CloseModalAction()
        {
            this._eventAggregator.GetEvent<ModalCloseEvent>().Publish();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true makes Prism reuse this existing instance for any navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Runs synchronously and only publishes the event, with no payload.
        /// </summary>
        private void LogoutExecuteAsync()
        {
            this._eventAggregator.GetEvent<ModalSignOutEvent>().Publish();
        }
    }

}
