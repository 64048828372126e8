/*
 * Backs the dialog confirming that the account was deleted. Its close command ends the dialog with
 * ButtonResult.Cancel. Every close, by button or otherwise, publishes OpenSignInModal through
 * OnDialogClosed so the sign-in modal opens next.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class DeleteAccountSuccessModalViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        public override event Action<IDialogResult> RequestClose;
        public DelegateCommand CloseModalCommand => new DelegateCommand(() =>
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        });

        public DeleteAccountSuccessModalViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public override void OnDialogClosed()
        {
            _eventAggregator.GetEvent<OpenSignInModal>().Publish();
        }
    }
}
