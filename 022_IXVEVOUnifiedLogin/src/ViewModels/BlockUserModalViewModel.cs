/*
 * Drives a modal that asks the user to confirm blocking one friends-list entry. The entry arrives
 * as the "BlockedUser" navigation parameter in OnNavigatedTo, which also fills the handle and
 * prompt text the view binds to. The block command hides the button and shows a spinner, awaits
 * the helper's block call, then on the UI thread publishes ModalCloseEvent and restores the
 * button. Both the block and the cancel path clear the static
 * FriendsWidgetListItemViewModel.IsBlockModalOpen flag, which this class shares with the list item
 * view model.
 */
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class BlockUserModalViewModel : BindableBase,
                                           INavigationAware
    {
        private IEventAggregator _eventAggregator;
        private string _gamerHandle;
        private string _blockText;
        /// <summary>
        /// Left at default(Visibility), which is Visibility.Visible, so the button shows and the
        /// spinner (initialised Hidden below) does not until a block starts.
        /// </summary>
        private Visibility _blockButtonVisibility;
        private Visibility _blockSpinnerVisability = Visibility.Hidden;
        public string GamerHandle
        {
            get
            {
                return _gamerHandle;
            }

            set
            {
                SetProperty(ref _gamerHandle, value);
            }
        }

        public string BlockText
        {
            get
            {
                return _blockText;
            }

            set
            {
                SetProperty(ref _blockText, value);
            }
        }

        public string CancelText
        {
            get
            {
                // Read from resources and upper-cased with the current culture on every get, so
                // nothing is cached.
                return IXVEVO.UnifiedLogin.Properties.Resources.FriendsCancel.ToUpper();
            }
        }

        public string BlockButtonText
        {
            get
            {
                return IXVEVO.UnifiedLogin.Properties.Resources.FriendsBlock.ToUpper();
            }
        }

        /// <summary>
        /// Survives between navigations: OnNavigatedTo replaces it only when a non-null
        /// "BlockedUser" parameter is supplied.
        /// </summary>
        public FriendsWidgetHelper.FriendsListObject ListObjectToBlock { get; set; }

        public Visibility BlockButtonVisibility
        {
            get
            {
                return _blockButtonVisibility;
            }

            set
            {
                SetProperty(ref _blockButtonVisibility, value);
            }
        }

        public Visibility BlockSpinnerVisability
        {
            get
            {
                return _blockSpinnerVisability;
            }

            set
            {
                SetProperty(ref _blockSpinnerVisability, value);
            }
        }

        /// <summary>
        /// The internal setter lets code in the same assembly substitute the helper whose
        /// BlockUserAsyncBool is awaited in BlockUserCommandExecute.
        /// </summary>
        private FriendsWidgetHelper _friendsWidgetHelper = new FriendsWidgetHelper(false);
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper
        {
            get { return _friendsWidgetHelper; }
            set { _friendsWidgetHelper = value; }
        }

        public DelegateCommand CloseModal { get; set; }
        public DelegateCommand BlockUserCommand { get; set; }

        public BlockUserModalViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            CloseModal = new DelegateCommand(CloseModalAction);
            // DelegateCommand takes an Action, so the awaited task is wrapped in an async lambda
            // and the command itself returns before the block call finishes.
            BlockUserCommand = new DelegateCommand(async () => await BlockUserCommandExecute());
        }

        private void CloseModalAction()
        {
            // Cancel only resets the shared flag and asks the host to close; it touches neither
            // the spinner nor ListObjectToBlock.
            FriendsWidgetListItemViewModel.IsBlockModalOpen = false;
            _eventAggregator.GetEvent<ModalCloseEvent>().Publish();
        }

        /// <summary>
        /// The flag is cleared and the spinner shown before the await, so the UI reacts at once;
        /// the boolean result of BlockUserAsyncBool is ignored and the modal closes either way.
        /// </summary>
        private async System.Threading.Tasks.Task BlockUserCommandExecute()
        {
            FriendsWidgetListItemViewModel.IsBlockModalOpen = false;
            ShowSaveSpinner(true);

            await FriendsWidgetHelperWrapper.BlockUserAsyncBool(ListObjectToBlock);
            // Dispatcher.Invoke makes the close event and the visibility changes run on the UI
            // thread, whichever thread the await resumes on.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                _eventAggregator.GetEvent<ModalCloseEvent>().Publish();
                // The spinner is reset after the close is published, so a reused instance starts
                // with the button visible again.
                ShowSaveSpinner(false);
            });
        }

        /// <summary>
        /// The two visibilities are always swapped together, so only one of button and spinner is
        /// visible after each call.
        /// </summary>
        private void ShowSaveSpinner(bool ShowSpinner)
        {
            if (ShowSpinner)
            {
                BlockButtonVisibility = Visibility.Hidden;
                BlockSpinnerVisability = Visibility.Visible;
            }
            else
            {
                BlockSpinnerVisability = Visibility.Hidden;
                BlockButtonVisibility = Visibility.Visible;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {        
            IXVEVO.UnifiedLogin.Utilities.FriendsWidgetHelper.FriendsListObject BlockedUser;

            // A missing key or a value not convertible to FriendsListObject leaves TryGetValue
            // false, and a null value is ignored, so the previous entry is kept in both cases.
            if (navigationContext.Parameters.TryGetValue("BlockedUser", out BlockedUser))
            {
                if (BlockedUser != null)
                {
                    ListObjectToBlock = BlockedUser;
                }
            }

            // Unlike BlockButtonText, this uses the same resource without upper-casing.
            BlockText = IXVEVO.UnifiedLogin.Properties.Resources.FriendsBlock;
            // With no entry ever supplied, the null-conditional leaves GamerHandle null instead of
            // throwing.
            GamerHandle = ListObjectToBlock?.GamerHandle;


        }

        /// <summary>
        /// Returning true tells Prism to reuse this instance for every navigation to the view,
        /// which is why OnNavigatedTo must refresh its state.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
