/*
 * Backs a dialog that lets the user accept or decline one pending friend request. OnDialogOpened
 * must run first: it stores the request object from the dialog parameters and fills in the
 * confirmation text. Each command calls FriendsWidgetHelper asynchronously while a spinner
 * replaces its button and the other button is disabled. On success the dialog publishes a close
 * reason through AcceptFriendModalClosed and raises RequestClose; on failure it stays open with
 * both buttons restored.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using static IXVEVO.UnifiedLogin.Utilities.FriendsWidgetHelper;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    class AcceptFriendDialogViewModel : DialogAwareBindableBase
    {
        /// <summary>
        /// Set only in OnDialogOpened, and both actions pass it to the helper, so neither command
        /// has a request to act on before the dialog opens.
        /// </summary>
        private FriendsListObject FriendRequestObject { get; set; }
        private IEventAggregator _eventAggregator { get; set; }

        bool _isAcceptEnabled = true;
        public bool IsAcceptEnabled
        {
            get => _isAcceptEnabled;
            set => SetProperty(ref _isAcceptEnabled, value);
        }

        bool _isDeclineEnabled = true;
        public bool IsDeclineEnabled
        {
            get => _isDeclineEnabled;
            set => SetProperty(ref _isDeclineEnabled, value);
        }

        Visibility _acceptFriendSpinnerVisability = Visibility.Collapsed;
        public Visibility AcceptFriendSpinnerVisability
        {
            get => _acceptFriendSpinnerVisability;
            set => SetProperty(ref _acceptFriendSpinnerVisability, value);
        }

        Visibility _declineFriendSpinnerVisability = Visibility.Collapsed;
        public Visibility DeclineFriendSpinnerVisability
        {
            get => _declineFriendSpinnerVisability;
            set => SetProperty(ref _declineFriendSpinnerVisability, value);
        }

        /// <summary>
        /// Starts as Visibility.Visible, the enum's default value, so the accept button shows
        /// before any spinner has run; the same holds for the decline button below.
        /// </summary>
        Visibility _acceptFriendVisibility;
        public Visibility AcceptFriendVisibility
        {
            get => _acceptFriendVisibility;
            set => SetProperty(ref _acceptFriendVisibility, value);
        }

        Visibility _declineFriendVisibility;
        public Visibility DeclineFriendVisibility
        {
            get => _declineFriendVisibility;
            set => SetProperty(ref _declineFriendVisibility, value);
        }

        string _friendRequstConfirmationText = "";
        public string FriendRequstConfirmationText
        {
            get => _friendRequstConfirmationText;
            set => SetProperty(ref _friendRequstConfirmationText, value);
        }

        /// <summary>
        /// Constructed with false; the internal setter on FriendsWidgetHelperWrapper lets code in
        /// the same assembly swap the helper that both actions call.
        /// </summary>
        FriendsWidgetHelper _friendsWidgetHelper = new FriendsWidgetHelper(false);
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper
        {
            set => _friendsWidgetHelper = value;
            get => _friendsWidgetHelper;
        }

        public override event Action<IDialogResult> RequestClose;
        public override string Title => Resources.FriendsAddFriendText;

        public DelegateCommand AcceptFriendRequest { get; set; }
        public DelegateCommand DeclineFriendRequest { get; set; }
        public DelegateCommand CloseModal { get; set; }

        public AcceptFriendDialogViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            // Execute returns once the awaited helper call starts, and the rest of the action
            // resumes later when the call finishes.
            AcceptFriendRequest = new DelegateCommand(async () => { await AcceptFriendRequestAction(); });
            DeclineFriendRequest = new DelegateCommand(async () => { await DeclineFriendRequestAction(); });
            // Closing without a choice publishes "none" as the reason.
            CloseModal = new DelegateCommand(() => { CloseModalAction("none"); });
        }

        /// <summary>
        /// Shows the decline spinner, awaits the helper's boolean result, then restores the
        /// buttons. Only a true result closes the dialog, with reason "decline"; false leaves it
        /// open so the user can retry or accept instead.
        /// </summary>
        async Task DeclineFriendRequestAction()
        {
            ShowDeclineSpinner(true);
            bool isDeclined = await FriendsWidgetHelperWrapper.RejectFriendRequestAsyncBool(FriendRequestObject);
            // Dispatcher.Invoke makes the bound property updates and RequestClose run on the UI
            // thread, whatever thread the await resumed on.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowDeclineSpinner(false);
                if (isDeclined)
                    CloseModalAction("decline");
            });
        }

        /// <summary>
        /// Mirrors DeclineFriendRequestAction with the accept spinner; a true result closes the
        /// dialog with reason "accepted".
        /// </summary>
        async Task AcceptFriendRequestAction()
        {
            ShowAcceptSpinner(true);
            bool isAccepted = await FriendsWidgetHelperWrapper.AcceptFriendRequestAsyncBool(FriendRequestObject);
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowAcceptSpinner(false);
                if (isAccepted)
                    CloseModalAction("accepted");
            });
        }

        /// <summary>
        /// Showing disables decline and swaps the accept button for its spinner; hiding reverses
        /// this. Hidden keeps the element's layout slot, so the button does not shift when the
        /// spinner appears.
        /// </summary>
        void ShowAcceptSpinner(bool ShowSpinner)
        {
            if (ShowSpinner)
            {
                IsDeclineEnabled = false;
                AcceptFriendSpinnerVisability = Visibility.Visible;
                AcceptFriendVisibility = Visibility.Hidden;
            }
            else
            {
                IsDeclineEnabled = true;
                AcceptFriendSpinnerVisability = Visibility.Hidden;
                AcceptFriendVisibility = Visibility.Visible;
            }
        }

        void ShowDeclineSpinner(bool ShowSpinner)
        {
            if (ShowSpinner)
            {
                IsAcceptEnabled = false;
                DeclineFriendSpinnerVisability = Visibility.Visible;
                DeclineFriendVisibility = Visibility.Hidden;
            }
            else
            {
                IsAcceptEnabled = true;
                DeclineFriendSpinnerVisability = Visibility.Hidden;
                DeclineFriendVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The reason is published before RequestClose. The DialogResult always carries
        /// ButtonResult.None and empty parameters, so in this class the event is the only place the
        /// outcome is reported.
        /// </summary>
        void CloseModalAction(string closeReason)
        {
            _eventAggregator.GetEvent<AcceptFriendModalClosed>().Publish(closeReason);
            RequestClose?.Invoke(new DialogResult(ButtonResult.None, new DialogParameters()));
        }

        /// <summary>
        /// Expects a FriendsListObject under the key "AcceptFriendRequestId". Its GamerHandle
        /// replaces every "{gamerHandle}" in the resource text; for example, a template "Accept
        /// {gamerHandle}?" with handle "Sam" becomes "Accept Sam?".
        /// </summary>
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            var friendRequest = parameters.GetValue<FriendsListObject>("AcceptFriendRequestId");
            FriendRequestObject = friendRequest;
            FriendRequstConfirmationText = Resources.FriendRequstConfirmation.Replace("{gamerHandle}", FriendRequestObject.GamerHandle);
        }
    }
}
