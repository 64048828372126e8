/*
 * Exposes the delete-account header and description from resources, and turns the delete button
 * into a payload-free DeleteAccountRequested publish on the injected aggregator; the deletion
 * itself is left to subscribers of that event.
 */
using Prism.Mvvm;
using Prism.Commands;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.Omen.Features.Services.Login.Management.Properties;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Login.Management.ViewModels
{
    public class DeleteAccountPanelViewModel: BindableBase
    {
        /// <summary>
        /// Header and description are read from resources on every binding read rather than stored.
        /// </summary>
        public string HeaderText
        {
            get => Resources.Account_Title_Delete_Account.ToUpper();
        }

        public string DescriptionText
        {
            get => Resources.Account_Desc_Delete_Account;
        }

        public DelegateCommand DeleteAccountCommand => new DelegateCommand(DeleteAcount);

        private readonly IEventAggregator _eventAggregator;

        public DeleteAccountPanelViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        private void DeleteAcount()
        {
            // The event carries no payload.
            _eventAggregator.GetEvent<DeleteAccountRequested>().Publish();
        }
    }
}
