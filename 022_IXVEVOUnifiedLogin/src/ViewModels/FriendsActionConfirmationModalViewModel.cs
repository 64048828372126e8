/*
 * Backs a confirmation modal for one of three actions on another user: cancelling a sent friend
 * request, removing a friend, or unblocking. OnNavigatedTo takes the target user from the
 * navigation parameters and picks the texts and the one visible panel that fit that user's state.
 * CancelCommand then runs the matching helper call off the UI thread while a spinner replaces the
 * buttons, and it closes the modal through ModalCloseEvent. CloseModal closes the modal without
 * acting. Both commands clear the static IsCancelModalOpen flag on the list item view model.
 */
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class FriendsActionConfirmationModalViewModel : BindableBase, INavigationAware
    {
        #region Member Variables
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Performs the friend actions; it is exposed through FriendsWidgetHelperWrapper so it can
        /// be replaced, and CancelCommandExecute calls it only through that wrapper.
        /// </summary>
        private FriendsWidgetHelper _friendsWidgetHelper = new FriendsWidgetHelper(false);
        private CommonStore _store = new CommonStore();

        private string _cancelRequestText;
        private string _cancelRequestTextQuestionMark;

        private string _endingRemoveFriendText;
        private string _startingRemoveFriendText;

        private string _unblockUserText;
        private string _cancelButtonText;
        private string _gamerHandle;

        /// <summary>
        /// The three panels start collapsed; OnNavigatedTo makes at most one of them visible.
        /// </summary>
        private Visibility _unblockUserVisibility = Visibility.Collapsed;
        private Visibility _removeFriendVisibility = Visibility.Collapsed;
        private Visibility _cancelRequestVisibility = Visibility.Collapsed;

        /// <summary>
        /// Left at its default, which is Visible because that is the enum's zero value, while the
        /// spinner starts Hidden.
        /// </summary>
        private Visibility _FriendsActionConfirmationButtonVisibility;
        private Visibility _FriendsActionConfirmationSpinnerVisability = Visibility.Hidden;

        internal FriendsWidgetHelper FriendsWidgetHelperWrapper { get => _friendsWidgetHelper; set => _friendsWidgetHelper = value; }

        #endregion

        public Visibility UnblockUserVisibility
        {
            get { return this._unblockUserVisibility; }
            set { SetProperty(ref _unblockUserVisibility, value); }
        }

        public Visibility RemoveFriendVisibility
        {
            get { return this._removeFriendVisibility; }
            set { SetProperty(ref _removeFriendVisibility, value); }
        }

        public Visibility CancelRequestVisibility
        {
            get { return this._cancelRequestVisibility; }
            set { SetProperty(ref _cancelRequestVisibility, value); }
        }

        public string GamerHandle
        {
            get { return _gamerHandle; }
            set { SetProperty(ref _gamerHandle, value); }
        }

        public string CancelRequestText
        {
            get { return this._cancelRequestText; }
            set { SetProperty(ref _cancelRequestText, value); }
        }

        public string CancelRequestTextQuestionMark
        {
            get { return this._cancelRequestTextQuestionMark; }
            set { SetProperty(ref _cancelRequestTextQuestionMark, value); }
        }

        public string CancelButtonText
        {
            get { return this._cancelButtonText; }
            set { SetProperty(ref _cancelButtonText, value); }
        }

        public string EndingRemoveFriendText
        {
            get { return this._endingRemoveFriendText; }
            set { SetProperty(ref _endingRemoveFriendText, value); }
        }

        public string StartingRemoveFriendText
        {
            get { return this._startingRemoveFriendText; }
            set { SetProperty(ref _startingRemoveFriendText, value); }
        }

        public string UnblockUserText
        {
            get { return this._unblockUserText; }
            set { SetProperty(ref _unblockUserText, value); }
        }

        public bool CustomError { set; get; }

        public string CancelText { set; get; }

        public string BlockButtonText { set; get; }

        /// <summary>
        /// Set by OnNavigatedTo; its IsSentRequest, IsFriend and IsBlocked flags decide both the
        /// texts shown and the action run on confirm.
        /// </summary>
        public FriendsWidgetHelper.FriendsListObject TargetUser { set; get; }

        public Visibility FriendsActionConfirmationButtonVisibility
        {
            get { return this._FriendsActionConfirmationButtonVisibility; }
            set { SetProperty(ref _FriendsActionConfirmationButtonVisibility, value); }
        }

        public Visibility FriendsActionConfirmationSpinnerVisability
        {
            get { return this._FriendsActionConfirmationSpinnerVisability; }
            set { SetProperty(ref _FriendsActionConfirmationSpinnerVisability, value); }
        }

        public DelegateCommand CloseModal { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        public FriendsActionConfirmationModalViewModel(IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
            this.CloseModal = new DelegateCommand(CloseModalAction);
            this.CancelCommand = new DelegateCommand(CancelCommandExecute);
        }

        /// <summary>
        /// Closes the modal without performing any action on the user.
        /// </summary>
        public void CloseModalAction()
        {
            FriendsWidgetListItemViewModel.IsCancelModalOpen = false;
            _eventAggregator.GetEvent<ModalCloseEvent>().Publish();
        }

        /// <summary>
        /// Confirm handler. The flags are tested in the same order as in OnNavigatedTo, so the
        /// action run matches the panel shown. A user with none of the flags gets no helper call,
        /// but the modal still closes.
        /// </summary>
        public void CancelCommandExecute()
        {
            FriendsWidgetListItemViewModel.IsCancelModalOpen = false;
            ShowSaveSpinner(true);
            // The helper call runs on a thread-pool task so the UI stays responsive while the
            // spinner shows.
            Task.Run(async () =>
            {
                try
                {
                    if (TargetUser.IsSentRequest)
                    {
                        await FriendsWidgetHelperWrapper.CancelSentFriendRequestAsync(TargetUser);
                    }
                    else if (TargetUser.IsFriend)
                    {
                        await FriendsWidgetHelperWrapper.RemoveFriendAsync(TargetUser);
                    }
                    else if (TargetUser.IsBlocked)
                    {
                        await FriendsWidgetHelperWrapper.UnblockUserAsync(TargetUser);
                    }
                }
                catch (Exception ex)
                {
                    // A failed call is only logged; the modal still closes below and no error is
                    // shown to the user.
                    Log.Error("Failed to execute an Action on user. exception: " + ex.Message);
                }

                // Marshals back to the UI dispatcher before publishing the close event and
                // restoring the buttons, because the task runs on a pool thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<ModalCloseEvent>().Publish();
                    ShowSaveSpinner(false);
                });
            });
        }

        /// <summary>
        /// Swaps the buttons and the spinner. Hidden, unlike Collapsed, keeps each element's layout
        /// space, so the modal does not resize while busy.
        /// </summary>
        internal virtual void ShowSaveSpinner(bool ShowSpinner)
        {
            if (ShowSpinner)
            {
                FriendsActionConfirmationButtonVisibility = Visibility.Hidden;
                FriendsActionConfirmationSpinnerVisability = Visibility.Visible;
            }
            else
            {
                FriendsActionConfirmationSpinnerVisability = Visibility.Hidden;
                FriendsActionConfirmationButtonVisibility = Visibility.Visible;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A missing or null parameter leaves the previous TargetUser in place.
            if (navigationContext.Parameters.TryGetValue("TargetUser", out FriendsWidgetHelper.FriendsListObject targetUser) && targetUser != null)
            {
                this.TargetUser = targetUser;
            }

            if (TargetUser.IsSentRequest)
            {
                // The resource text is split around its placeholder so the view can show the
                // handle separately: for a text "A {x} B?", Split('{')[0] gives "A" and
                // Split('}')[1] gives "B?" after trimming.
                CancelRequestText = Properties.Resources.CancelFriendRequest.Split('{')[0].Trim();
                CancelRequestTextQuestionMark = Properties.Resources.CancelFriendRequest.Split('}')[1].Trim();

                CancelButtonText = Properties.Resources.YesCancel;

                UnblockUserVisibility = Visibility.Collapsed;
                RemoveFriendVisibility = Visibility.Collapsed;
                CancelRequestVisibility = Visibility.Visible;
            }
            else if (TargetUser.IsFriend)
            {
                StartingRemoveFriendText = Properties.Resources.AreYouSureYouWantToRemove.Split('{')[0].Trim();
                EndingRemoveFriendText = Properties.Resources.AreYouSureYouWantToRemove.Split('}')[1].Trim();

                CancelButtonText = Properties.Resources.Yes;

                UnblockUserVisibility = Visibility.Collapsed;
                CancelRequestVisibility = Visibility.Collapsed;
                RemoveFriendVisibility = Visibility.Visible;
            }
            else if(TargetUser.IsBlocked)
            {
                // Here the placeholder is filled in place instead, so the handle becomes part of
                // one string.
                UnblockUserText = Properties.Resources.UnblockUserConfirmationText.Replace("{gamerHandle}", TargetUser.GamerHandle);

                CancelButtonText = Properties.Resources.YesUnblock;

                CancelRequestVisibility = Visibility.Collapsed;
                RemoveFriendVisibility = Visibility.Collapsed;
                UnblockUserVisibility = Visibility.Visible;
            }

            // Set in every case, including a user with none of the three flags.
            GamerHandle = TargetUser.GamerHandle;
        }
        /// <summary>
        /// Returning true lets Prism reuse this instance for later navigations, which is why each
        /// branch above sets the visibility of all three panels.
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
