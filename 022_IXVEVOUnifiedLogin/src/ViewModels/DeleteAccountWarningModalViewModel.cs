/*
 * Backs the warning dialog shown before account deletion, with upper-cased header and button
 * labels. Cancel closes with ButtonResult.Cancel. Delete publishes a navigation to the home page,
 * then the event that opens the deletion transition dialog, and finally closes itself with
 * ButtonResult.OK.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class DeleteAccountWarningModalViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        public override event Action<IDialogResult> RequestClose;

        public override string Title => Properties.Resources.Text_Delete_Data;

        public string HeaderText => Properties.Resources.Text_Delete_Data.ToUpper();

        public string DeleteButtonText => Properties.Resources.Text_Delete.ToUpper();

        public string CancelButtonText => Properties.Resources.Text_Cancel.ToUpper();

        public DelegateCommand CloseModalCommand => new DelegateCommand(() =>
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        });

        /// <summary>
        /// Like the close command, a fresh DelegateCommand is built on each property read.
        /// </summary>
        public DelegateCommand DeleteCommand => new DelegateCommand(Delete);

        public DeleteAccountWarningModalViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        private void Delete()
        {
            // The two events are published in this order, before this dialog closes, so
            // subscribers act while the warning is still the open dialog.
            _eventAggregator.GetEvent<UnifiedNavigateToHomePage>().Publish();
            _eventAggregator.GetEvent<OpenDeleteAccountTransition>().Publish();
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
        }
    }
}
