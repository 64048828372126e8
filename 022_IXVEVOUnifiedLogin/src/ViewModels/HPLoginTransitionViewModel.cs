/*
 * Backs the transition screen shown after a login option is picked and offers a retry of that
 * option. The constructor loads three display strings from resources and subscribes to
 * CaptureLoginEvent. The first option published on that event is stored and the subscription is
 * then dropped, so later captures don't replace it. The retry command publishes the stored option
 * again: "signUp" goes out as SignUpEvent, and any other value goes out as SignInEvent with the
 * string as payload.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// HPLoginTransitionViewModel
    /// </summary>
    public class HPLoginTransitionViewModel : BindableBase
    {
        #region PrivateProperties

        /// <summary>
        /// Kept so the handlers can unsubscribe and publish after construction.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Written only by CaptureLoginEventHandler; while still null, a retry publishes
        /// SignInEvent with a null payload.
        /// </summary>
        internal string PreviouslySelectedLoginOption;

        #endregion

        #region PublicProperties

        /// <summary>
        /// Gets TransitionPrompt
        /// </summary>
        public string TransitionPrompt { get; }

        /// <summary>
        /// Gets Transition_Secondary
        /// </summary>
        public string Transition_Secondary { get; }

        /// <summary>
        /// Gets Transition_TryAgain
        /// </summary>
        public string Transition_TryAgain { get; }

        /// <summary>
        /// Retry the last selected signIn Option
        /// </summary>
        public DelegateCommand RetryPreviouslySelectedLoginOption => new DelegateCommand(RetryPreviouslySelectedLoginOptionAction);

        #endregion

        #region LifeCycleMethod

        /// <summary>
        /// HPLoginTransitionViewModel constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        internal HPLoginTransitionViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            TransitionPrompt = Resources.LoginTransitionPrompt;
            Transition_Secondary = Resources.LoginTransitionSecondary + " ";
            Transition_TryAgain = Resources.LoginTransitionTryAgain;
            // Delivered on the UI thread and held by weak reference, because
            // keepSubscriberReferenceAlive is false.
            eventAggregator.GetEvent<CaptureLoginEvent>().Subscribe(CaptureLoginEventHandler, ThreadOption.UIThread, false);
        }

        #endregion

        #region EventHandler
        private void CaptureLoginEventHandler(string selectedSignInEvent)
        {
            PreviouslySelectedLoginOption = selectedSignInEvent;
            // Unsubscribing after the first delivery fixes the stored option to the first one
            // captured for this instance.
            _eventAggregator.GetEvent<CaptureLoginEvent>().Unsubscribe(CaptureLoginEventHandler);
        }

        private void RetryPreviouslySelectedLoginOptionAction()
        {
            // Exact, case-sensitive match against the value LoginControlViewModel's sign-up
            // handler publishes on CaptureLoginEvent.
            if (PreviouslySelectedLoginOption == "signUp")
            {
                _eventAggregator.GetEvent<SignUpEvent>().Publish();
                return;
            }
            _eventAggregator.GetEvent<SignInEvent>().Publish(PreviouslySelectedLoginOption);
        }
        #endregion // EventHandler
    }
}
