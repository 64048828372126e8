/*
 * Shows the error code and message held by the HPLoginDataCache singleton. They are read at
 * construction and read again whenever ErrorMessageChangedEvent is published, so both values
 * always come from the cache rather than from an event payload. The close command publishes
 * CloseModal with false, which the login dialog handles as a non-logout close. That close path
 * records no sign-in-cancel analytics once an error has been flagged.
 */
using System;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// LoginErrorViewModel
    /// </summary>
    internal class LoginErrorViewModel : BindableBase
    {
        #region PrivateProperties
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Value indicating main error message.
        /// </summary>
        private string _errorMessage;
        /// <summary>
        /// Holds the cache's Code, while ErrorMessage holds its Message.
        /// </summary>
        private string _errorText;
        #endregion

        #region  PublicProperty

        /// <summary>
        /// Gets or sets _error.
        /// </summary>
        public string ErrorText
        {
            get { return _errorText; }

            set { SetProperty(ref _errorText, value); }
        }

        /// <summary>
        /// Gets or sets _error.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetProperty(ref _errorMessage, value); }
        }

        /// <summary>
        /// Gets or sets CustomError
        /// </summary>
        public bool CustomError { get; set; }

        /// <summary>
        /// Gets or sets CloseText.
        /// </summary>
        public string CloseText { get; }

        /// <summary>
        /// Gets close modal
        /// </summary>
        public DelegateCommand CloseModal { get; set; }

        #endregion

        #region LifeCycleMethod

        /// <summary>
        /// LoginErrorViewModel constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        public LoginErrorViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Reads the cache directly, so the values are whatever it holds at construction.
            ErrorText = HPLoginDataCache.Instance.Code;
            ErrorMessage = HPLoginDataCache.Instance.Message;
            // ToUpper without a culture argument uses the current culture.
            CloseText = Resources.LoginClose.ToUpper();
            CloseModal = new DelegateCommand(CloseModalAction);
            // UI-thread delivery with a weak reference; the handler ignores payload and rereads
            // the cache.
            _eventAggregator.GetEvent<ErrorMessageChangedEvent>().Subscribe(ErrorMessageChangedHandler, ThreadOption.UIThread, false);
        }
        #endregion // LifeCycleMethod

        #region PublicMethod

        /// <summary>
        /// CloseModalAction
        /// </summary>
        public void CloseModalAction()
        {
            // False marks this as not a logout close for LoginDialogControlViewModel.
            _eventAggregator.GetEvent<CloseModal>().Publish(false);
        }

        /// <summary>
        /// Rereads both values together, so code and message stay from the same cache state.
        /// </summary>
        public void ErrorMessageChangedHandler()
        {
            ErrorText = HPLoginDataCache.Instance.Code;
            ErrorMessage = HPLoginDataCache.Instance.Message;
        }

        #endregion

    }
}
