/*
 * Backs the dialog confirming a request was sent; its title comes from resources and its only
 * command closes it.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Modularity;
using Prism.Services.Dialogs;
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// Modal that shows the request sent message.
    /// </summary>
    public class RequestSentModalViewModal : DialogAwareBindableBase
    {
        public DelegateCommand CloseModal { get; set; }
        public override string Title => Resources.RequestSentText;
        public override event Action<IDialogResult> RequestClose;

        public RequestSentModalViewModal()
        {
            this.CloseModal = new DelegateCommand(CloseModalAction);
        }

        public void CloseModalAction()
        {
            // Closes with ButtonResult.None; the null check skips the call when nothing listens
            // for RequestClose.
            RequestClose?.Invoke(new DialogResult(ButtonResult.None));
        }
    }
}
