/*
 * Backs the empty friends list view that offers a social invite. Its InviteFriendsCommand only
 * publishes OpenFriendSocialInviteModal, leaving the opening of the modal to whatever subscribes.
 * The navigation callbacks do nothing, and the instance is reused on each navigation.
 */
using Prism.Commands;
using Prism.Regions;
using Prism.Events;
using IXVEVO.UnifiedLogin.Events;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    class FriendsEmptyListSocialInviteViewModel : INavigationAware
    {
        private readonly IEventAggregator _eventAggregator;

        public DelegateCommand InviteFriendsCommand { get; set; }

        public FriendsEmptyListSocialInviteViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            InviteFriendsCommand = new DelegateCommand(InviteFriendsCommandExecute);
        }

        private void InviteFriendsCommandExecute()
        {
            _eventAggregator.GetEvent<OpenFriendSocialInviteModal>().Publish();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //no-op
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //no-op
        }
    }
}
