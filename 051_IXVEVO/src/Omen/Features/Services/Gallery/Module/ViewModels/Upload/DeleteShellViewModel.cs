/*
 * Backs a delete-confirmation dialog whose two commands both close it without passing a
 * ButtonResult. The user's choice reaches other code only through the event published first:
 * CloseDeleteDialogEvent for close, YesDeleteDialogEvent for yes.
 */
using Prism.Commands;
using Prism.Events;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class DeleteShellViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand YesCommand { get; set; }

        public DeleteShellViewModel()
        {
            _eventAggregator = Mediator.EventAggregator;
            CloseCommand = new DelegateCommand(CloseExecute);
            YesCommand = new DelegateCommand(YesCommandExecute);
        }

        internal virtual void CloseExecute()
        {
            // In both commands the event is published before RaiseRequestCloseEvent, so the event
            // comes ahead of the close request.
            _eventAggregator.Publish<CloseDeleteDialogEvent>();
            RaiseRequestCloseEvent();
        }

        internal virtual void YesCommandExecute()
        {
            _eventAggregator.Publish<YesDeleteDialogEvent>();
            RaiseRequestCloseEvent();
        }
    }
}
