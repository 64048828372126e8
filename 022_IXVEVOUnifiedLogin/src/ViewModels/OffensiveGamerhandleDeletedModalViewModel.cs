/*
 * Backs a dialog saying a gamer handle is not allowed: Continue publishes the event that launches
 * account management and then closes the dialog, while Cancel only closes it.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    class OffensiveGamerhandleDeletedModalViewModel : DialogAwareBindableBase
    {
        private IEventAggregator _eventAggregator;

        public override string Title
        {
            // The title is always the localized resource text, read on each get.
            get { return Resources.ErrorMessage_GamerHandle_Not_Allowed; }
        }

        public DelegateCommand ContinueClickCommand { get; set; }
        public DelegateCommand CancelClickCommand { get; set; }
        public override event Action<IDialogResult> RequestClose;
        public OffensiveGamerhandleDeletedModalViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            ContinueClickCommand = new DelegateCommand(HandleContinueClick);
            CancelClickCommand = new DelegateCommand(HandleCancelClick);
        }

        /// <summary>
        /// This method handles the action when user click the cancel button
        /// </summary>
        private void HandleCancelClick()
        {
            // The null-conditional call skips closing when no handler is attached;
            // ButtonResult.None is what the caller receives.
            RequestClose?.Invoke(new DialogResult(ButtonResult.None));
        }

        /// <summary>
        /// This method handles the action when user click the continue button
        /// </summary>
        private void HandleContinueClick()
        {
            // The event is published first, and closing then reuses the cancel path, so Continue
            // and Cancel both return ButtonResult.None.
            _eventAggregator.GetEvent<UnifiedLaunchAccountManagementEvent>().Publish();
            HandleCancelClick();
        }
    }

}
