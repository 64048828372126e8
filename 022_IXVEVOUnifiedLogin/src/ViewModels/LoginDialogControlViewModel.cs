/*
 * Backs the login dialog window and decides how it closes. The constructor creates the Loaded,
 * Unloaded and Close commands and subscribes to SetErrorToDefualtEvent to note that an error was
 * shown. Loading publishes UnifiedLoginViewedEvent and listens for CloseModal; unloading stops
 * listening. Any close, from the button or a CloseModal event, publishes CloseTransientModalEvent
 * and UnifiedLoginDismissLoginEvent. It sends sign-in-cancel analytics only for a user-initiated
 * cancel, then resets flags and raises RequestClose.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Utilities;


namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// LoginDialogControlViewModel
    /// </summary>
    internal class LoginDialogControlViewModel : DialogAwareBindableBase, INavigationAware
    {
        #region PrivateProperties

        private IEventAggregator _defaultEventAggregator;

        /// <summary>
        /// Written only by OnCloseModal; CloseExecute does not reset it.
        /// </summary>
        private bool _isLogoutClose = false;
        private bool _isErrorModelShown = false;
        #endregion

        #region PublicProperties

        public DelegateCommand LoadedCommand { get; }
        public DelegateCommand UnloadedCommand { get; }
        public DelegateCommand CloseCommand { get; }

        public bool IsErrorModelShown
        {
            get
            {
                return _isErrorModelShown;
            }
            set
            {
                SetProperty(ref _isErrorModelShown, value);
            }
        }


#pragma warning disable 67
        /// <summary>
        /// Raised by CloseExecute; Prism's dialog service listens to this to close the window.
        /// </summary>
        public override event Action<IDialogResult> RequestClose;
#pragma warning restore 67

        #endregion

        public override string Title => "IXVEVO Login";

        #region LifeCycleMethod

        CommonStore store = new CommonStore();

        /// <summary>
        /// LoginDialogControlViewModel constructor
        /// </summary>
        /// <param name="defaultEventAggregator"></param>
        public LoginDialogControlViewModel(IEventAggregator defaultEventAggregator)
        {
            _defaultEventAggregator = defaultEventAggregator;
            LoadedCommand = new DelegateCommand(LoadedExecuteAsync);
            UnloadedCommand = new DelegateCommand(UnloadedExecuteAsync);
            CloseCommand = new DelegateCommand(CloseExecute);

            // Made at construction rather than on Loaded, so an error published before the view
            // loads is still recorded.
            _defaultEventAggregator.GetEvent<SetErrorToDefualtEvent>().Subscribe(ErrorModelShown, ThreadOption.UIThread, false);
        }

        internal void ErrorModelShown(string error)
        {
            IsErrorModelShown = true;
        }

        /// <summary>
        /// True arrives from LoginControlViewModel's signed-out handler; false comes from its
        /// CloseModal and from LoginErrorViewModel.
        /// </summary>
        private void OnCloseModal(bool isLogoutClose = false)
        {
            _isLogoutClose = isLogoutClose;
            CloseExecute();
        }

        private void CloseExecute()
        {
            // Makes LoginControlViewModel drop its handlers and stop the listener.
            _defaultEventAggregator.GetEvent<CloseTransientModalEvent>().Publish();
            _defaultEventAggregator.GetEvent<UnifiedLoginDismissLoginEvent>().Publish();

            // For example, a user who closes without logging in and without an error triggers
            // SignInCancel; a logout close or a shown error skips it.
            if(!store.IsLoggedIn && !IsErrorModelShown && !_isLogoutClose)
            {
                // The null-conditional skips ConfigureAwait when no task is returned.
                AnalyticsBridge.SetEventAnalytics(AnalyticsLibraryEnums.EventCategoryNames.Account, AnalyticsLibraryEnums.EventActionNames.SignInCancel, "NA")?.ConfigureAwait(false);
            }
            
            store.IsFirstTimeUser = false;
            // Reset so a later close isn't treated as following an error.
            IsErrorModelShown = false;

            // Closes with ButtonResult.None and empty parameters.
            RequestClose?.Invoke(new DialogResult(ButtonResult.None, new DialogParameters()));
        }

        /// <summary>
        /// On Loaded command execute delegate
        /// </summary>
        private void LoadedExecuteAsync()
        {
            _defaultEventAggregator.GetEvent<UnifiedLoginViewedEvent>().Publish();
            // Unsubscribing first keeps a single subscription if Loaded fires more than once for
            // this instance.
            _defaultEventAggregator.GetEvent<CloseModal>().Unsubscribe(OnCloseModal);
            _defaultEventAggregator.GetEvent<CloseModal>().Subscribe(OnCloseModal, ThreadOption.UIThread, false);
            // Clears any cursor override so the default cursor shows.
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// On Unloaded command execute delegate
        /// </summary>
        private void UnloadedExecuteAsync()
        {
            _defaultEventAggregator.GetEvent<CloseModal>().Unsubscribe(OnCloseModal);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for navigation to the view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public override void OnDialogClosed()
        {
            // On the close-command path this is a second publish; LoginControlViewModel's handler
            // has already unsubscribed itself, so it does nothing the second time there.
            _defaultEventAggregator.GetEvent<CloseTransientModalEvent>().Publish();
        }
        #endregion
    }
}
