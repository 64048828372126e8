/*
 * Backs the ValidationControl dialog that the form opens for an issue sent without logs. Closing
 * returns an empty result. Choosing to attach returns ValidationDialogChoice set to true, which
 * UpdataAttachLogsCheckedStatus reads to check the attach-logs box.
 */
using OmenFeedback.Constants;
using OmenFeedback.Models;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;

namespace OmenFeedback.ViewModels
{
    public class ValidationControlViewModel : DialogAwareBindableBase
    {
        public override event Action<IDialogResult> RequestClose;

        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand AttachLogCommand { get; set; }

        public ValidationControlViewModel()
        {
            CloseCommand = new DelegateCommand(CloseCommandExecute);
            AttachLogCommand = new DelegateCommand(AttachLogCommandExecute);
        }

        private void CloseCommandExecute()
        {
            // No parameters are added, so the caller leaves AttachLogsChecked unchanged.
            RequestClose?.Invoke(new DialogResult());
        }

        private void AttachLogCommandExecute()
        {
            DialogResult result = new DialogResult();
            result.Parameters.Add(FeedbackConstants.ValidationDialogChoice, true);
            RequestClose?.Invoke(result);
        }

    }
}
