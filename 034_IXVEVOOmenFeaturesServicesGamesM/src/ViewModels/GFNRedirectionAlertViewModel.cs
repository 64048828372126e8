/*
 * Backs a two-button alert whose Cancel and Continue commands both go through Close. Close
 * publishes GFNRedirectionAlertClosedEvent with the chosen ButtonResult as payload, then asks the
 * dialog host to close. The checkbox value is held in the shared common store, not in this view
 * model.
 */
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Features.Services.Games.Module.ViewModels
{
    public class GFNRedirectionAlertViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IOCCCommonStore _store;
        public GFNRedirectionAlertViewModel(IOCCCommonStore store, IEventAggregator eventAggregator)
        {
            _store = store;
            _eventAggregator = eventAggregator;
            CancelCommand = new DelegateCommand(CancelDialog);
            ContinueCommand = new DelegateCommand(ContinueDialog);
            var isDontAskAgain = IsDontAskAgainChecked;
        }

        public DelegateCommand CancelCommand { get; }
        public DelegateCommand ContinueCommand { get; }

        /// <summary>
        /// This property has no backing field. Every read and write goes straight to
        /// ShowGfnRedirectionAlert on the injected store, so toggling the box changes the store at
        /// once.
        /// </summary>
        public bool IsDontAskAgainChecked
        {
            get => _store.ShowGfnRedirectionAlert;
            set => _store.ShowGfnRedirectionAlert = value;
        }

        private void CancelDialog()
        {
            Close(ButtonResult.Cancel);
        }

        private void Close(ButtonResult buttonResult)
        {
            // Subscribers tell Continue from Cancel only through this payload, which is published
            // before the close request is raised.
            _eventAggregator.Publish<GFNRedirectionAlertClosedEvent, ButtonResult>(buttonResult);
            RaiseRequestCloseEvent(ButtonResult.Cancel);
        }

        private void ContinueDialog()
        {
            Close(ButtonResult.OK);
        }
    }
}
