/*
 * Closes the logout dialog once a SignedOutEvent is published: the constructor subscribes on the
 * UI thread, and the handler raises RequestClose with ButtonResult.None and empty parameters.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events.Internal;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class LogoutDialogViewModel : DialogAwareBindableBase, INavigationAware
    {
        private IEventAggregator _defaultEventAggregator;
        public override event Action<IDialogResult> RequestClose;
        public DelegateCommand CloseCommand { get; }

        public LogoutDialogViewModel(IEventAggregator defaultEventAggregator) 
        {
            _defaultEventAggregator = defaultEventAggregator;
            CloseCommand = new DelegateCommand(CloseExecute);
            _defaultEventAggregator.GetEvent<SignedOutEvent>().Subscribe(LogoutCompletedHandler, Prism.Events.ThreadOption.UIThread);
        }
        internal void LogoutCompletedHandler(LogoutCompletedEventParams payload)
        {
            CloseExecute();
        }

        /// <summary>
        /// The null-conditional call does nothing when no dialog host has attached to RequestClose.
        /// </summary>
        void CloseExecute()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.None, new DialogParameters()));
        }

        /// <summary>
        /// Returning true lets Prism navigation reuse this existing instance for any request to its
        /// view.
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
