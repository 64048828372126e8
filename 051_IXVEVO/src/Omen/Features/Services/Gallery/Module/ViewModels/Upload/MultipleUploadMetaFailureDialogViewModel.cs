using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Commands;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    /// <summary>
    /// Dialog that only closes on OK. Unlike the image failure dialog, it publishes no navigation
    /// event.
    /// </summary>
    public class MultipleUploadMetaFailureDialogViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleUploadMetaFailureDialogViewModel"/> class.
        /// </summary>
        public MultipleUploadMetaFailureDialogViewModel()
        {
            this._eventAggregator = Mediator.EventAggregator;
            OkCommand = new DelegateCommand(OkCommandExecute);
        }

        /// <summary>
        /// Called when ok button clicked.
        /// </summary>
        internal virtual void OkCommandExecute()
        {
            RaiseRequestCloseEvent();
        }
    }
}
