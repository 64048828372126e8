/*
 * Backs one row of the friends widget drop-down. The constructor reads a FriendsListObject and a
 * list type, picks which buttons, status texts and icons are visible, and wires every command to a
 * handler. Mouse enter, leave and press commands swap button images and hover flyouts, while the
 * gain-focus and lost-focus handlers highlight the row and reveal or hide its buttons. Accept,
 * reject and send-request actions run on the thread pool through the friends helper, toggling a
 * process spinner and pushing UI changes back through CallUiThread. Block, remove and cancel
 * actions open Prism dialogs, and static flags shared by every row record open modals and the open
 * context menu so that hover handling pauses while they are set.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommonServiceLocator;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// Each instance is one row, and most of its state is bindable properties whose setters go
    /// through SetProperty, which raises PropertyChanged only when the value actually changes. The
    /// static flags in the primitives region, by contrast, are shared by every row at once.
    /// </summary>
    public class FriendsWidgetListItemViewModel : BindableBase
    {
        /// <summary>
        ///     Prism event aggregator.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        ///     Friends widget helper.
        /// </summary>
        private FriendsWidgetHelper _friendsWidgetHelper;

        /// <summary>
        ///     Block friend command.
        /// </summary>
        public DelegateCommand BlockFriendCommand { get; set; }

        /// <summary>
        ///     Remove friend command.
        /// </summary>
        public DelegateCommand RemoveFriendCommand { get; set; }

        /// <summary>
        ///     Report friend command.
        /// </summary>
        public DelegateCommand ReportFriendCommand { get; set; }

        /// <summary>
        ///     Cancel sent request command.
        /// </summary>
        public DelegateCommand CancelSentRequestCommand { get; set; }

        /// <summary>
        ///     Secondary button command.
        /// </summary>
        public DelegateCommand EnterSecondaryButtonCommand { get; set; }

        /// <summary>
        ///     Secondary button command.
        /// </summary>
        public DelegateCommand LeaveSecondaryButtonCommand { get; set; }

        /// <summary>
        ///     Secondary button command.
        /// </summary>
        public DelegateCommand PressedSecondaryButtonCommand { get; set; }

        /// <summary>
        ///     Friend request command.
        /// </summary>
        public DelegateCommand EnterAddFriendCommand { get; set; }

        /// <summary>
        ///     Friend request command.
        /// </summary>
        public DelegateCommand LeaveAddFriendCommand { get; set; }

        /// <summary>
        ///     Friend request command.
        /// </summary>
        public DelegateCommand PressAddFriendCommand { get; set; }

        /// <summary>
        ///     Overflow menu command.
        /// </summary>
        public DelegateCommand EnterOverflowMenuCommand { get; set; }

        /// <summary>
        ///     Overflow menu command.
        /// </summary>
        public DelegateCommand LeaveOverflowMenuCommand { get; set; }

        /// <summary>
        ///     Overflow menu command.
        /// </summary>
        public DelegateCommand PressedOverflowMenuCommand { get; set; }

        /// <summary>
        ///     Resets all command source colors when the dropdown is closes and there is a left over
        ///     list item with a mouse over event active
        /// </summary>
        public DelegateCommand BackgroundColorChangeLostFocusCommand { get; set; }

        /// <summary>
        ///     Resets all command source colors when the dropdown is closes and there is a left over
        ///     list item with a mouse over event active
        /// </summary>
        public DelegateCommand BackgroundColorChangeGainFocusCommand { get; set; }

        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// The four IsSecondButton flags select which face the secondary button shows, and each
        /// constructor branch that sets them leaves exactly one true. For example, a Received row
        /// gets only IsSecondButtonCancelRequest, and a not-yet-requested EveryoneOnOmen row gets
        /// only IsSecondButtonAddFriend.
        /// </summary>
        public bool IsSecondButtonAddFriend
        {
            get => _isSecondButtonAddFriend;
            set => SetProperty(ref _isSecondButtonAddFriend, value);
        }

        public bool IsSecondButtonSentRequest
        {
            get => _isSecondButtonSentRequest;
            set => SetProperty(ref _isSecondButtonSentRequest, value);
        }

        public bool IsSecondButtonCancelRequest
        {
            get => _isSecondButtonCancelRequest;
            set => SetProperty(ref _isSecondButtonCancelRequest, value);
        }

        public bool IsSecondButtonStartOasis
        {
            get => _isSecondButtonStartOasis;
            set => SetProperty(ref _isSecondButtonStartOasis, value);
        }

        /// <summary>
        /// True while the start-Oasis clicked state is shown. LoadGif sets it and clears
        /// IsSecondButtonStartOasis, and Timer_Tick reverses both.
        /// </summary>
        public bool IsStartOasisButtonClicked
        {
            get => _isStartOasisButtonClicked;
            set => SetProperty(ref _isStartOasisButtonClicked, value);
        }

        /// <summary>
        /// Automation IDs are built in the constructor by putting the row's gamer handle in front
        /// of a fixed suffix. For example, handle "abc" gives "abcOverflowMenuRemoveFriend", so
        /// rows with distinct handles get distinct IDs.
        /// </summary>
        public string OverflowMenuRemoveFriendAutoId
        {
            get => _overflowMenuRemoveFriendAutoId;
            set => SetProperty(ref _overflowMenuRemoveFriendAutoId, value);
        }

        public string OverflowMenuReportAutoId
        {
            get => _overflowMenuReportAutoId;
            set => SetProperty(ref _overflowMenuReportAutoId, value);
        }

        public string OverflowMenuBlockAutoId
        {
            get => _overflowMenuBlockAutoId;
            set => SetProperty(ref _overflowMenuBlockAutoId, value);
        }

        public string SecondaryButtonHoverTextAutoId
        {
            get => _secondaryButtonHoverTextAutoId;
            set => SetProperty(ref _secondaryButtonHoverTextAutoId, value);
        }

        public string FriendsAcceptAutoId
        {
            get => _friendsAcceptAutoId;
            set => SetProperty(ref _friendsAcceptAutoId, value);
        }

        public string AvatarImageAutoId
        {
            get => _avatarImageAutoId;
            set => SetProperty(ref _avatarImageAutoId, value);
        }

        public string UserStatusAutoId
        {
            get => _userStatusAutoId;
            set => SetProperty(ref _userStatusAutoId, value);
        }

        public string GamerHandleAutoId
        {
            get => _gamerHandleAutoId;
            set => SetProperty(ref _gamerHandleAutoId, value);
        }

        public string StatusInfoTextAutoId
        {
            get => _statusInfoTextAutoId;
            set => SetProperty(ref _statusInfoTextAutoId, value);
        }

        public string CancelAutoId
        {
            get => _cancelAutoId;
            set => SetProperty(ref _cancelAutoId, value);
        }

        public string AddFriendImageAutoId
        {
            get => _addFriendImageAutoId;
            set => SetProperty(ref _addFriendImageAutoId, value);
        }

        public string SecondaryButtonImageAutoId
        {
            get => _secondaryButtonImageAutoId;
            set => SetProperty(ref _secondaryButtonImageAutoId, value);
        }

        public string OverflowMenuImageAutoId
        {
            get => _overflowMenuImageAutoId;
            set => SetProperty(ref _overflowMenuImageAutoId, value);
        }

        #region primitives

        /// <summary>
        ///     Indicates if a widget context menu modal is open
        /// </summary>
        public static bool IsOpenContextMenu { get; set; } = false;

        /// <summary>
        ///     Indicates if a widget block modal is open
        /// </summary>
        public static bool IsBlockModalOpen { get; set; }

        /// <summary>
        ///     Indicates if a widget cancel modal is open
        /// </summary>
        public static bool IsCancelModalOpen { get; set; }

        /// <summary>
        ///     Indicates if a widget feedback modal is open
        /// </summary>
        public static bool IsFeedbackModalOpen { get; set; }

        /// <summary>
        ///     Indicates if the mouse is over the top context menu item
        /// </summary>
        public static bool IsMenuItemTopGridFocus { get; set; }
        
        private readonly CommonStore _store = new CommonStore();

        /// <summary>
        ///     Visibility of the Process Spinner which covers the buttons
        /// </summary>
        private Visibility _processSpinnerVisibility = Visibility.Collapsed;

        /// <summary>
        ///     Visibility of the Loading Spinner which covers the buttons
        /// </summary>
        private Visibility _loadingSpinnerVisibility = Visibility.Collapsed;

        /// <summary>
        /// Set by both spinner helpers: Visible while an accept, reject or send request is in
        /// flight, and Collapsed when it finishes or fails.
        /// </summary>
        public Visibility ProcessSpinnerVisibility
        {
            get => _processSpinnerVisibility;
            set => SetProperty(ref _processSpinnerVisibility, value);
        }

        /// <summary>
        ///     Determines if the received list visibility should be visible
        /// </summary>
        private Visibility _receivedListVisibility;

        /// <summary>
        /// Visible at construction only for Received rows. ShowProcessSpinner collapses it while an
        /// accept or reject runs and sets it back to Visible afterwards.
        /// </summary>
        public Visibility ReceivedListVisibility
        {
            get => _receivedListVisibility;
            set => SetProperty(ref _receivedListVisibility, value);
        }

        /// <summary>
        ///     The friends list entry shown by this list item.
        /// </summary>
        public FriendsWidgetHelper.FriendsListObject ListObject { get; set; }

        /// <summary>
        ///     Controls the opacity of the status text and the gamertag text
        /// </summary>
        private bool _textRowOpacityGraident;

        /// <summary>
        /// True for Sent and Received rows and false for Offline, SocialContact, Friends,
        /// FriendsSearch and Blocked rows. Only the constructor sets it.
        /// </summary>
        public bool TextRowOpacityGraident
        {
            get => _textRowOpacityGraident;
            set => SetProperty(ref _textRowOpacityGraident, value);
        }

        /// <summary>
        ///     Controls the opacity of avatar image and status row
        /// </summary>
        private bool _buttonRowGradientOpacity;

        /// <summary>
        /// Set to true when the row gains focus or its overflow menu is pressed, and back to false
        /// when focus is lost. Offline rows are the exception: they toggle OverflowMenuVisibility
        /// instead.
        /// </summary>
        public bool ButtonRowGradientOpacity
        {
            get => _buttonRowGradientOpacity;
            set => SetProperty(ref _buttonRowGradientOpacity, value);
        }

        /// <summary>
        ///     Visibility of the Loading Spinner which covers the buttons
        /// </summary>
        public Visibility LoadingSpinnerVisibility
        {
            get => _loadingSpinnerVisibility;
            set => SetProperty(ref _loadingSpinnerVisibility, value);
        }

        /// <summary>
        ///     Determines if the remove friend menu item should be visible
        /// </summary>
        private Visibility _removeFriendMenuItemVisibility;

        /// <summary>
        /// Starts Visible in the constructor and is collapsed for Received and EveryoneOnOmen rows,
        /// so only the other list types offer the remove-friend menu item.
        /// </summary>
        public Visibility RemoveFriendMenuItemVisibility
        {
            get => _removeFriendMenuItemVisibility;
            set => SetProperty(ref _removeFriendMenuItemVisibility, value);
        }

        /// <summary>
        ///     Overflow menu button visibility.
        /// </summary>
        private Visibility _overflowMenuVisibility;

        /// <summary>
        /// Collapsed at construction for every list type except Received and EveryoneOnOmen. After
        /// that, the focus handlers and both spinner helpers show and hide it.
        /// </summary>
        public Visibility OverflowMenuVisibility
        {
            get => _overflowMenuVisibility;
            set => SetProperty(ref _overflowMenuVisibility, value);
        }

        /// <summary>
        ///     Secondary button border color.
        /// </summary>
        private SolidColorBrush _secondaryButtonBorderColor = new SolidColorBrush(Colors.White);

        /// <summary>
        /// Starts white and becomes transparent when the row moves to the sent-request face, either
        /// in the constructor or after a successful send or an accepted modal.
        /// </summary>
        public SolidColorBrush SecondaryButtonBorderColor
        {
            get => _secondaryButtonBorderColor;
            set => SetProperty(ref _secondaryButtonBorderColor, value);
        }

        /// <summary>
        ///     Secondary button image dimensions.
        /// </summary>
        private int _secondaryButtonImageDimmensions = 16;

        /// <summary>
        /// Side length of the secondary button icon: 16 by default, and 24 once the button shows
        /// the sent-request icon.
        /// </summary>
        public int SecondaryButtonImageDimmensions
        {
            get => _secondaryButtonImageDimmensions;
            set => SetProperty(ref _secondaryButtonImageDimmensions, value);
        }

        /// <summary>
        ///     Secondary button background color.
        /// </summary>
        private bool _secondaryButtonBackgroundColorTransparent;

        /// <summary>
        /// True for the cancel-request and sent-request faces and while the start-Oasis clicked
        /// state is shown. False for the add-friend and start-Oasis faces.
        /// </summary>
        public bool SecondaryButtonBackgroundColorTransparent
        {
            get => _secondaryButtonBackgroundColorTransparent;
            set => SetProperty(ref _secondaryButtonBackgroundColorTransparent, value);
        }

        /// <summary>
        ///     Secondary button visibility.
        /// </summary>
        private Visibility _secondaryButtonVisibility;

        /// <summary>
        /// Besides the constructor, the focus handlers and both spinner helpers set this. Once a
        /// spinner is hidden it is Visible, whatever the constructor chose.
        /// </summary>
        public Visibility SecondaryButtonVisibility
        {
            get => _secondaryButtonVisibility;
            set => SetProperty(ref _secondaryButtonVisibility, value);
        }

        /// <summary>
        ///     Secondary button hover text.
        /// </summary>
        private string _secondaryButtonHoverText;

        /// <summary>
        /// Text of the hover flyout. The constructor picks the remove, start-party, request-sent or
        /// add-friend text from Resources by list type, and a successful send switches it to
        /// request-sent.
        /// </summary>
        public string SecondaryButtonHoverText
        {
            get => _secondaryButtonHoverText;
            set => SetProperty(ref _secondaryButtonHoverText, value);
        }

        /// <summary>
        ///     List item opacity.
        /// </summary>
        private double _rowOpacity = 1.0;

        public double RowOpacity
        {
            get => _rowOpacity;
            set => SetProperty(ref _rowOpacity, value);
        }

        /// <summary>
        ///     Used to determine if this list item is in the sent list.
        /// </summary>
        public Visibility SentListVisibility { get; set; }

        /// <summary>
        ///     Determines if the status info image should be shown.
        /// </summary>
        private Visibility _statusInfoImageVisibility;

        /// <summary>
        /// Visible for Offline, Friends and FriendsSearch rows and collapsed for the rest, so
        /// SocialContact rows show status text without its icon.
        /// </summary>
        public Visibility StatusInfoImageVisibility
        {
            get => _statusInfoImageVisibility;
            set => SetProperty(ref _statusInfoImageVisibility, value);
        }

        /// <summary>
        ///     Determines if the status info text should be shown.
        /// </summary>
        private Visibility _statusInfoVisibility;

        /// <summary>
        /// Visible for Offline, SocialContact, Friends and FriendsSearch rows. These are also the
        /// only types whose constructor branch calls HandleSetUserStatus to fill StatusInfoText.
        /// </summary>
        public Visibility StatusInfoVisibility
        {
            get => _statusInfoVisibility;
            set => SetProperty(ref _statusInfoVisibility, value);
        }

        /// <summary>
        ///     Contains the value to determine if this particular item is the last in a list.
        /// </summary>
        public Thickness CheckIfLastItemForMargin { get; set; }

        /// <summary>
        ///     Background color property for mouse over.
        /// </summary>
        public virtual SolidColorBrush BackgroundColor
        {
            // Transparent at rest. The gain-focus handler replaces it with the brush parsed from
            // the FriendsWidget_List_Item_BG_Hover_Color resource, and lost focus resets it. The
            // property is virtual, so a subclass can override it.
            get => _backgroundColor;
            set => SetProperty(ref _backgroundColor, value);
        }

        /// <summary>
        ///     Determines if the secondary button hover text flyout should be visible
        /// </summary>
        private Visibility _showSecondaryButtonHoverText;

        /// <summary>
        /// Collapsed at construction; only the enter and leave secondary-button commands change it.
        /// </summary>
        public Visibility ShowSecondaryButtonHoverText
        {
            get => _showSecondaryButtonHoverText;
            set => SetProperty(ref _showSecondaryButtonHoverText, value);
        }

        /// <summary>
        ///     Friend request accept mouse over flyout.
        /// </summary>
        private Visibility _isAcceptOnMouseOver;

        /// <summary>
        /// Collapsed at construction and toggled only by the enter and leave add-friend commands.
        /// </summary>
        public Visibility IsAcceptOnMouseOver
        {
            get => _isAcceptOnMouseOver;
            set => SetProperty(ref _isAcceptOnMouseOver, value);
        }

        /// <summary>
        ///     Determines if the icon is in oasis or not
        /// </summary>
        private Visibility _oasisIconVisibility;

        /// <summary>
        /// Set by HandleSetUserStatus: Visible only for the InOasisParty and
        /// PlayingGameInOasisParty statuses.
        /// </summary>
        public Visibility OasisIconVisibility
        {
            get => _oasisIconVisibility;
            set => SetProperty(ref _oasisIconVisibility, value);
        }

        private bool _isPlayingGame;

        /// <summary>
        /// True only when HandleSetUserStatus saw PlayingGame or PlayingGameInOasisParty; in that
        /// case the status text is the list object's current game instead of a resource string.
        /// </summary>
        public bool IsPlayingGame
        {
            get => _isPlayingGame;
            set => SetProperty(ref _isPlayingGame, value);
        }

        #endregion

        #region image sources

        /// <summary>
        /// Built by HandleSetUserStatus from one of three status image names. It stays null when
        /// that method is not called, for example for Sent, Received, EveryoneOnOmen and Blocked
        /// rows, or when isTest is true.
        /// </summary>
        public ImageSource StatusImageSource
        {
            get => _statusImageSource;
            set => SetProperty(ref _statusImageSource, value);
        }

        /// <summary>
        /// Starts as the default avatar image and is replaced in the constructor only when the
        /// row's own avatar resource exists.
        /// </summary>
        public ImageSource AvatarImageSource
        {
            get => _avatarImageSource;
            set => SetProperty(ref _avatarImageSource, value);
        }

        /// <summary>
        /// Holds the add-friend default image, which the constructor assigns straight to the
        /// backing field.
        /// </summary>
        public ImageSource AddFriendImageSource
        {
            get => _addFriendImageSource;
            set => SetProperty(ref _addFriendImageSource, value);
        }

        /// <summary>
        ///     Secondary button image source.
        /// </summary>
        private ImageSource _secondaryButtonImageSource;

        /// <summary>
        /// The constructor chooses the cancel, start-party, sent-request or add-friend icon by list
        /// type. For Received rows, the enter, leave and press commands then swap among the hover,
        /// default and pressed cancel icons.
        /// </summary>
        public ImageSource SecondaryButtonImageSource
        {
            get => _secondaryButtonImageSource;
            set => SetProperty(ref _secondaryButtonImageSource, value);
        }

        /// <summary>
        ///     Overflow menu image source.
        /// </summary>
        private ImageSource _overflowMenuImageSource;

        /// <summary>
        /// Default image at construction. The hover and pressed images come from the overflow menu
        /// commands, and leaving restores the default unless a context menu is open.
        /// </summary>
        public ImageSource OverflowMenuImageSource
        {
            get => _overflowMenuImageSource;
            set => SetProperty(ref _overflowMenuImageSource, value);
        }

        #endregion

        #region strings

        /// <summary>
        ///     Status info.
        /// </summary>
        private string _statusInfoText;

        /// <summary>
        /// Filled only by HandleSetUserStatus; it is empty for statuses that have no text case
        /// there, for example NotAFriend.
        /// </summary>
        public string StatusInfoText
        {
            get => _statusInfoText;
            set => SetProperty(ref _statusInfoText, value);
        }

        /// <summary>
        ///     Avatar name.
        /// </summary>
        private string _avatarName;

        /// <summary>
        /// Copied from the list object's avatar image name even when that name is null or its
        /// resource was not found.
        /// </summary>
        public string AvatarName
        {
            get => _avatarName;
            set => SetProperty(ref _avatarName, value);
        }

        /// <summary>
        ///     Gamer handle.
        /// </summary>
        private string _gamerHandle;

        public string GamerHandle
        {
            get => _gamerHandle;
            set => SetProperty(ref _gamerHandle, value);
        }

        #endregion

        #region enums

        /// <summary>
        ///     Type of list item.
        /// </summary>
        private FriendsWidgetDropDownEnums _listType;

        /// <summary>
        /// Chosen once in the constructor and read by nearly every handler. Changing it later would
        /// not rerun the constructor's visibility setup.
        /// </summary>
        public FriendsWidgetDropDownEnums ListType
        {
            get => _listType;
            set => SetProperty(ref _listType, value);
        }

        /// <summary>
        /// Internal accessor for the helper that performs accept, reject and send requests.
        /// Assigning it changes which helper those calls use from then on.
        /// </summary>
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper
        {
            get => _friendsWidgetHelper;
            set => _friendsWidgetHelper = value;
        }

        #endregion

        #region Images

        /// <summary>
        /// Static images shared by every row. Each is a BitmapImage loaded from a pack URI into
        /// this assembly's Images folder and created once, when the type is initialized.
        /// </summary>
        private static readonly ImageSource CancelRequestDefaultImageSource =
            new BitmapImage(
                new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-icon-close-default.png"));

        private static readonly ImageSource CancelRequestHoverImageSource =
            new BitmapImage(
                new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-icon-close-hover.png"));

        private static readonly ImageSource CancelRequestPressedImageSource =
            new BitmapImage(
                new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-icon-close-pressed.png"));

        private static readonly ImageSource OverflowMenuDefaultImageSource =
            new BitmapImage(
                new Uri(
                    "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-overflow-menu-default.png"));

        /// <summary>
        /// Internal rather than private, so other code in the assembly can use the hover and
        /// pressed overflow images.
        /// </summary>
        internal static readonly ImageSource OverflowMenuHoverImageSource =
            new BitmapImage(
                new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-overflow-menu-hover.png"));

        internal static readonly ImageSource OverflowMenuPressedImageSource =
            new BitmapImage(
                new Uri(
                    "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-overflow-menu-pressed.png"));

        private static readonly ImageSource StartOasisPartyDefaultImageSource =
            new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/icon-start-oasis-party.png"));


        private static readonly ImageSource AddFriendDefaultImageSource =
            new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-add-friend.png"));

        private static readonly ImageSource SentRequestDefaultImageSource =
            new BitmapImage(
                new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-sent-request-default.png"));

        /// <summary>
        /// Fallback avatar, used unless the constructor finds the row's own avatar resource.
        /// </summary>
        private static readonly ImageSource AvatarImageSourcePackUri =
            new BitmapImage(
                new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/img-avatar-default-medium.png"));

        #endregion

        #region braches

        /// <summary>
        /// Internal accessor that exposes the analytics bridge field so it can be read or replaced.
        /// </summary>
        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get => _analyticsBridge;
            set => _analyticsBridge = value;
        }

        private AnalyticsBridge _analyticsBridge = new AnalyticsBridge();

        #endregion

        #region subscription

        /// <summary>
        /// Used for the block, remove, cancel and accept-friend dialogs.
        /// </summary>
        private readonly IDialogService _dialogService;

        #endregion

        #region constructor

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="listObject">List object.</param>
        public FriendsWidgetListItemViewModel(IEventAggregator eventAggregator, IDialogService dialogService,
            FriendsWidgetHelper.FriendsListObject listObject,
            FriendsWidgetDropDownEnums listType, bool isTest = false)
        {
            // When no dialog service is passed, one is resolved through ServiceLocator, which must
            // already have a provider set.
            _dialogService = dialogService ?? ServiceLocator.Current.GetInstance<IDialogService>();

            ListObject = listObject;
            // Stored as given, with no fallback; the report and accept-dialog paths call it.
            _eventAggregator = eventAggregator;

            // Each row builds its own helper, passing isTest through to it.
            _friendsWidgetHelper = new FriendsWidgetHelper(isTest);

            // listObject is dereferenced here, so a null list object throws
            // NullReferenceException. A null gamer handle leaves only the suffix in every ID, for
            // example "Cancel".
            OverflowMenuRemoveFriendAutoId = $"{listObject.GamerHandle}OverflowMenuRemoveFriend";

            OverflowMenuReportAutoId = $"{listObject.GamerHandle}OverflowMenuReport";

            OverflowMenuBlockAutoId = $"{listObject.GamerHandle}OverflowMenuBlock";

            SecondaryButtonHoverTextAutoId = $"{listObject.GamerHandle}SecondaryButtonHoverText";

            FriendsAcceptAutoId = $"{listObject.GamerHandle}FriendsAccept";

            AvatarImageAutoId = $"{listObject.GamerHandle}AvatarImage";

            UserStatusAutoId = $"{listObject.GamerHandle}UserStatus";

            GamerHandleAutoId = $"{listObject.GamerHandle}GamerHandle";

            StatusInfoTextAutoId = $"{listObject.GamerHandle}StatusInfoText";

            CancelAutoId = $"{listObject.GamerHandle}Cancel";

            AddFriendImageAutoId = $"{listObject.GamerHandle}AddFriendImage";

            SecondaryButtonImageAutoId = $"{listObject.GamerHandle}SecondaryButtonImage";

            OverflowMenuImageAutoId = $"{listObject.GamerHandle}OverflowMenuImage";

            // These backing fields are assigned directly, so no PropertyChanged is raised for
            // them, which nothing could observe before the constructor returns anyway.
            _addFriendImageSource = AddFriendDefaultImageSource;

            _avatarImageSource = AvatarImageSourcePackUri;

            // The row's own avatar replaces the default only when a name is set and FileUtils
            // finds it under images/avatar/ in this assembly. For example, the name "a1.png" loads
            // .../Images/Avatar/a1.png.
            if (!string.IsNullOrEmpty(listObject.AvatarImageName) &&
                new FileUtils().ResourceExists("images/avatar/" + listObject.AvatarImageName, "IXVEVO.UnifiedLogin"))
            {
                var avatarUri = "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/Avatar/" +
                                listObject.AvatarImageName;

                AvatarImageSource = new BitmapImage(new Uri(avatarUri));
            }

            // Clears the context-menu flag shared by all rows, so building any row re-enables
            // lost-focus handling and overflow-leave resets on every row.
            IsOpenContextMenu = false;
            AvatarName = listObject.AvatarImageName;
            GamerHandle = listObject.GamerHandle;
            ListType = listType;
            // Captured once here; the gain-focus handler later reads it to hide the secondary
            // button for offline search results.
            _currentStatus = listObject.Status;
            BackgroundColor = new SolidColorBrush(Colors.Transparent);
            OverflowMenuImageSource = OverflowMenuDefaultImageSource;
            ShowSecondaryButtonHoverText = Visibility.Collapsed;
            IsAcceptOnMouseOver = Visibility.Collapsed;
            // Visible here is the starting value that the Received and EveryoneOnOmen branches
            // collapse. A list type matched by none of the branches below leaves its unset
            // Visibility fields at Visible, the enum's zero value.
            RemoveFriendMenuItemVisibility = Visibility.Visible;

            // Determine what icons to load
            if (ListType == FriendsWidgetDropDownEnums.Sent)
            {
                // Sent
                SentListVisibility = Visibility.Visible;
                // Sent rows show only the sent list and hide the status row, the secondary button
                // and the overflow menu.
                ReceivedListVisibility = Visibility.Collapsed;
                StatusInfoVisibility = Visibility.Collapsed;
                StatusInfoImageVisibility = Visibility.Collapsed;
                SecondaryButtonHoverText = Resources.FriendsRemove;
                SecondaryButtonVisibility = Visibility.Collapsed;
                OverflowMenuVisibility = Visibility.Collapsed;
                TextRowOpacityGraident = true;
            }
            else if (ListType == FriendsWidgetDropDownEnums.Received)
            {
                // Received
                ReceivedListVisibility = Visibility.Visible;
                // Received rows show the received list with its accept control, plus a transparent
                // cancel-faced secondary button whose press rejects the request.
                SentListVisibility = Visibility.Collapsed;
                StatusInfoVisibility = Visibility.Collapsed;
                StatusInfoImageVisibility = Visibility.Collapsed;
                OverflowMenuVisibility = Visibility.Visible;
                SecondaryButtonVisibility = Visibility.Visible;
                SecondaryButtonHoverText = Resources.FriendsRemove;
                IsSecondButtonCancelRequest = true;
                IsSecondButtonSentRequest = false;
                IsSecondButtonAddFriend = false;
                IsSecondButtonStartOasis = false;
                SecondaryButtonImageSource = CancelRequestDefaultImageSource;
                RemoveFriendMenuItemVisibility = Visibility.Collapsed;
                SecondaryButtonBackgroundColorTransparent = true;
                TextRowOpacityGraident = true;
            }
            else if (ListType == FriendsWidgetDropDownEnums.Offline)
            {
                // Offline
                ReceivedListVisibility = Visibility.Collapsed;
                // Offline rows show status text and icon but start with both buttons hidden; their
                // overflow menu appears only when the row gains focus.
                SentListVisibility = Visibility.Collapsed;
                StatusInfoVisibility = Visibility.Visible;
                StatusInfoImageVisibility = Visibility.Visible;
                SecondaryButtonVisibility = Visibility.Collapsed;
                OverflowMenuVisibility = Visibility.Collapsed;
                // HandleSetUserStatus is skipped when isTest is true, which leaves StatusInfoText
                // and StatusImageSource null. The SocialContact and Friends branches use the same
                // guard.
                if (!isTest)
                {
                    HandleSetUserStatus(_currentStatus);
                }

                TextRowOpacityGraident = false;
            }
            else if (ListType == FriendsWidgetDropDownEnums.SocialContact)
            {
                // Social contact
                ReceivedListVisibility = Visibility.Collapsed;
                // SocialContact rows show status text without its icon and never react to focus,
                // because both focus handlers exclude this type.
                SentListVisibility = Visibility.Collapsed;
                StatusInfoVisibility = Visibility.Visible;
                StatusInfoImageVisibility = Visibility.Collapsed;
                SecondaryButtonVisibility = Visibility.Collapsed;
                OverflowMenuVisibility = Visibility.Collapsed;
                if (!isTest)
                {
                    HandleSetUserStatus(_currentStatus);
                }

                TextRowOpacityGraident = false;
            }
            else if (ListType == FriendsWidgetDropDownEnums.Friends ||
                     ListType == FriendsWidgetDropDownEnums.FriendsSearch)
            {
                // In Oasis
                ReceivedListVisibility = Visibility.Collapsed;
                // Friends and FriendsSearch rows set the secondary button up as an opaque
                // start-party button, but keep it and the overflow menu collapsed until the row
                // gains focus.
                SentListVisibility = Visibility.Collapsed;
                StatusInfoVisibility = Visibility.Visible;
                StatusInfoImageVisibility = Visibility.Visible;
                if (!isTest)
                {
                    HandleSetUserStatus(_currentStatus);
                }

                OverflowMenuVisibility = Visibility.Collapsed;
                SecondaryButtonVisibility = Visibility.Collapsed;
                SecondaryButtonBackgroundColorTransparent = false;
                SecondaryButtonHoverText = Resources.FriendsStartOasisParty;
                IsSecondButtonCancelRequest = false;
                IsSecondButtonSentRequest = false;
                IsSecondButtonAddFriend = false;
                IsSecondButtonStartOasis = true;
                SecondaryButtonImageSource = StartOasisPartyDefaultImageSource;
                TextRowOpacityGraident = false;
            }
            else if (ListType == FriendsWidgetDropDownEnums.EveryoneOnOmen)
            {
                // Everyone
                ReceivedListVisibility = Visibility.Collapsed;
                // EveryoneOnOmen rows always show the secondary and overflow buttons; the
                // secondary button's face depends on whether a request is already pending.
                SentListVisibility = Visibility.Collapsed;
                SecondaryButtonVisibility = Visibility.Visible;
                OverflowMenuVisibility = Visibility.Visible;
                StatusInfoVisibility = Visibility.Collapsed;
                StatusInfoImageVisibility = Visibility.Collapsed;
                RemoveFriendMenuItemVisibility = Visibility.Collapsed;

                // Request already sent: a transparent, borderless sent-request icon at size 24.
                // This is the same face HandleSendFriendRequestAsync produces after a successful
                // send.
                if (ListObject.IsSentRequest)
                {
                    SecondaryButtonHoverText = Resources.FriendRequestSent;
                    SecondaryButtonBackgroundColorTransparent = true;
                    IsSecondButtonCancelRequest = false;
                    IsSecondButtonSentRequest = true;
                    IsSecondButtonAddFriend = false;
                    IsSecondButtonStartOasis = false;
                    SecondaryButtonImageSource = SentRequestDefaultImageSource;
                    SecondaryButtonBorderColor = new SolidColorBrush(Colors.Transparent);
                    SecondaryButtonImageDimmensions = 24;
                }
                else
                {
                    // No request yet: an opaque add-friend button whose press sends one.
                    SecondaryButtonHoverText = Resources.FriendsAddFriendText;
                    SecondaryButtonBackgroundColorTransparent = false;
                    IsSecondButtonCancelRequest = false;
                    IsSecondButtonSentRequest = false;
                    IsSecondButtonAddFriend = true;
                    IsSecondButtonStartOasis = false;
                    SecondaryButtonImageSource = AddFriendDefaultImageSource;
                }
            }
            else if (ListType == FriendsWidgetDropDownEnums.Blocked)
            {
                // Blocked
                ReceivedListVisibility = Visibility.Collapsed;
                // Blocked rows hide every button and status element, and the gain-focus handler
                // ignores them, so they are never highlighted.
                SentListVisibility = Visibility.Collapsed;
                StatusInfoVisibility = Visibility.Collapsed;
                StatusInfoImageVisibility = Visibility.Collapsed;
                SecondaryButtonVisibility = Visibility.Collapsed;
                OverflowMenuVisibility = Visibility.Collapsed;
                TextRowOpacityGraident = false;
            }

            // Each command wraps one handler below and is built with no CanExecute predicate, so
            // it is always enabled.
            BlockFriendCommand = new DelegateCommand(BlockFriendCommandExecute);
            RemoveFriendCommand = new DelegateCommand(RemoveFriendCommandExecute);
            ReportFriendCommand = new DelegateCommand(ReportFriendCommandExecute);
            CancelSentRequestCommand = new DelegateCommand(CancelSentRequestCommandExecute);
            EnterSecondaryButtonCommand = new DelegateCommand(EnterSecondaryButtonCommandExecute);
            LeaveSecondaryButtonCommand = new DelegateCommand(LeaveSecondaryButtonCommandExecute);
            PressedSecondaryButtonCommand = new DelegateCommand(PressedSecondaryButtonCommandExecute);
            LeaveAddFriendCommand = new DelegateCommand(LeaveAddFriendCommandExecute);
            EnterAddFriendCommand = new DelegateCommand(EnterAddFriendCommandExecute);
            PressAddFriendCommand = new DelegateCommand(PressAddFriendCommandExecute);
            EnterOverflowMenuCommand = new DelegateCommand(EnterOverflowMenuCommandExecute);
            LeaveOverflowMenuCommand = new DelegateCommand(LeaveOverflowMenuCommandExecute);
            PressedOverflowMenuCommand = new DelegateCommand(PressedOverflowMenuCommandExecute);
            BackgroundColorChangeLostFocusCommand = new DelegateCommand(BackgroundColorChangeLostFocusCommandExecute);
            BackgroundColorChangeGainFocusCommand = new DelegateCommand(BackgroundColorChangeGainFocusCommandExecute);
        }

        /// <summary>
        /// Switches the secondary button from its start-Oasis face to a transparent clicked state.
        /// It also builds a 6-second DispatcherTimer whose Tick handler is attached here and
        /// detached in Timer_Tick.
        /// </summary>
        void LoadGif()
        {
            IsStartOasisButtonClicked = true;
            IsSecondButtonStartOasis = false;
            SecondaryButtonBackgroundColorTransparent = true;

            _timer = new System.Windows.Threading.DispatcherTimer();

            _timer.Interval = TimeSpan.FromSeconds(6);
            _timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// added this implementation since GIF is taking longer time to load and close to 6 seconds
        /// at this time laucher is already launched before the GIF is loaded till 6 seconds.
        /// so the tweek is when laucher is launched make the 'isStartOasisButton' false which will change the
        /// widget seletive to the defaulty state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Restores exactly the three values LoadGif changed, so the button returns to its
            // opaque start-Oasis face.
            IsStartOasisButtonClicked = false;
            IsSecondButtonStartOasis = true;
            SecondaryButtonBackgroundColorTransparent = false;

            // Stopping the timer and detaching the handler make the tick a one-shot; otherwise the
            // state would be reset every 6 seconds.
            _timer.Stop();
            _timer.Tick -= Timer_Tick;
        }

        /// <summary>
        /// Derives three results from one status: the status dot image, whether the Oasis icon
        /// shows, and the status text together with IsPlayingGame. Both switches run on every call,
        /// so the results fully replace any earlier values.
        /// </summary>
        private void HandleSetUserStatus(FriendsListStatusEnum newStatus)
        {
            // Determine list item status

            // Status emoji
            string status;

            // Offline, NotAFriend and the three SocialContact statuses use the offline dot, and
            // Away uses the away dot. Every other status, including Online, PlayingGame and
            // InOasisParty, falls through to the available dot.
            switch (newStatus)
            {
                case FriendsListStatusEnum.Offline:
                    status = "status-offline";
                    break;
                case FriendsListStatusEnum.NotAFriend:
                    status = "status-offline";
                    break;
                case FriendsListStatusEnum.Away:
                    status = "status-away";
                    break;
                case FriendsListStatusEnum.SocialContact:
                    status = "status-offline";
                    break;
                case FriendsListStatusEnum.SocialContactFailure:
                    status = "status-offline";
                    break;
                case FriendsListStatusEnum.SocialContactSuccess:
                    status = "status-offline";
                    break;
                default:
                    status = "status-available";
                    break;
            }

            // The chosen name becomes a pack URI in this assembly's Images folder; for example,
            // status-away gives .../Images/status-away.png.
            StatusImageSource = new BitmapImage(new Uri(
                "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/" + status + ".png"));

            // Only the two party statuses show the Oasis icon. For example,
            // PlayingGameInOasisParty gives the available dot, the Oasis icon and the game name as
            // text.
            if (newStatus == FriendsListStatusEnum.InOasisParty ||
                newStatus == FriendsListStatusEnum.PlayingGameInOasisParty)
            {
                OasisIconVisibility = Visibility.Visible;
            }
            else
            {
                OasisIconVisibility = Visibility.Collapsed;
            }

            // Reset first, so that only the playing cases below set it back to true.
            IsPlayingGame = false;

            // Sets status text
            switch (newStatus)
            {
                case FriendsListStatusEnum.Online:
                    StatusInfoText = Resources.FriendsStatusAvailable;
                    break;

                case FriendsListStatusEnum.Away:
                    StatusInfoText = Resources.FriendsStatusAway;
                    break;

                case FriendsListStatusEnum.Offline:
                    StatusInfoText = Resources.FriendsStatusOffline;
                    break;

                // Both playing statuses share this case and take their text from the list object's
                // CurrentGame.
                case FriendsListStatusEnum.PlayingGame:
                case FriendsListStatusEnum.PlayingGameInOasisParty:
                    IsPlayingGame = true;
                    StatusInfoText = ListObject.CurrentGame;
                    break;

                case FriendsListStatusEnum.InOasisParty:
                    StatusInfoText = Resources.FriendsStatusInOasisParty;
                    break;

                case FriendsListStatusEnum.SocialContactFailure:
                    StatusInfoText = Resources.Text_Request_Failed;
                    break;

                case FriendsListStatusEnum.SocialContactSuccess:
                    StatusInfoText = Resources.Text_Successful;
                    break;

                // NotAFriend, SocialContact and any other status without its own case clear the
                // text.
                default:
                    StatusInfoText = "";
                    break;
            }
        }

        #endregion

        #region background color change

        /// <summary>
        ///     Changes the background color when the list item gets focused.
        /// </summary>
        private void BackgroundColorChangeGainFocusCommandExecute()
        {
            // No highlight for Blocked or SocialContact rows, or while a block, cancel or feedback
            // modal flag is set. These flags are static, so a modal opened from any row suppresses
            // highlighting on all rows.
            if (ListType != FriendsWidgetDropDownEnums.Blocked &&
                ListType != FriendsWidgetDropDownEnums.SocialContact &&
                !IsBlockModalOpen && !IsCancelModalOpen && !IsFeedbackModalOpen)
            {
                // The hover colour is an application resource converted to a string and parsed by
                // BrushConverter; FindResource throws if the key is missing.
                BackgroundColor = (SolidColorBrush) new BrushConverter().ConvertFrom(Application.Current
                    .FindResource("FriendsWidget_List_Item_BG_Hover_Color").ToString());
                // Resets the overflow icon to its default unless a context menu is open, so the
                // highlighted row starts from the default icon.
                LeaveOverflowMenuCommandExecute();

                // Offline rows reveal the overflow menu on focus; every other type fades in the
                // button row instead.
                if (ListType != FriendsWidgetDropDownEnums.Offline)
                {
                    ButtonRowGradientOpacity = true;
                }
                else
                {
                    OverflowMenuVisibility = Visibility.Visible;
                }

                if (ListType == FriendsWidgetDropDownEnums.Friends ||
                    ListType == FriendsWidgetDropDownEnums.FriendsSearch ||
                    ListType == FriendsWidgetDropDownEnums.EveryoneOnOmen)
                {
                    OverflowMenuVisibility = Visibility.Visible;
                    // The secondary button stays hidden only for a FriendsSearch row whose status
                    // was Offline at construction. For example, Friends with Offline shows it,
                    // FriendsSearch with Offline hides it, and FriendsSearch with Online shows it.
                    SecondaryButtonVisibility = _currentStatus == FriendsListStatusEnum.Offline &&
                                                ListType == FriendsWidgetDropDownEnums.FriendsSearch
                        ? Visibility.Collapsed
                        : Visibility.Visible;
                }
            }
        }

        /// <summary>
        ///     Changes the background color when the list item is no longer focused.
        /// </summary>
        internal virtual void BackgroundColorChangeLostFocusCommandExecute()
        {
            // While the pointer is over the top menu item or a context menu is open, the row keeps
            // its highlight and nothing changes. SocialContact rows never change either.
            if (IsMenuItemTopGridFocus)
            {
                return;
            }

            if (IsOpenContextMenu)
            {
                return;
            }

            if (ListType == FriendsWidgetDropDownEnums.SocialContact)
            {
                return;
            }

            // Otherwise, clear the highlight and undo what gain focus revealed: Offline rows hide
            // the overflow menu, and other rows drop the button-row fade.
            BackgroundColor = new SolidColorBrush(Colors.Transparent);

            if (ListType != FriendsWidgetDropDownEnums.Offline)
            {
                ButtonRowGradientOpacity = false;
            }
            else
            {
                OverflowMenuVisibility = Visibility.Collapsed;
            }

            // Only Friends and FriendsSearch rows hide both buttons again; EveryoneOnOmen rows
            // keep them, because their constructor branch shows them permanently.
            if (ListType == FriendsWidgetDropDownEnums.Friends ||
                ListType == FriendsWidgetDropDownEnums.FriendsSearch)
            {
                OverflowMenuVisibility = Visibility.Collapsed;
                SecondaryButtonVisibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region button section

        /// <summary>
        ///     Controls what is executed when the user clicks the block button in the context menu.
        /// </summary>
        private void BlockFriendCommandExecute()
        {
            // Sets the block flag before showing the modal and passes the list object as
            // BlockedUser. Once ShowDialog returns, it runs lost-focus handling to clear the row's
            // highlight.
            IsBlockModalOpen = true;
            var dialogParameters = new DialogParameters();

            dialogParameters.Add("BlockedUser", ListObject);
            dialogParameters.Add("ViewEnum", CommonModalViewEnum.BlockUserModal);
            _dialogService.ShowDialog("BaseModal", dialogParameters, null);
            BackgroundColorChangeLostFocusCommandExecute();
        }

        /// <summary>
        ///     Controls what is executed when the user clicks the remove friend button in the context menu.
        /// </summary>
        private void RemoveFriendCommandExecute()
        {
            // Same sequence as blocking, but with the cancel flag, the confirmation view, and the
            // list object passed as TargetUser.
            IsCancelModalOpen = true;
            var dialogParameters = new DialogParameters();

            dialogParameters.Add("TargetUser", ListObject);
            dialogParameters.Add("ViewEnum", CommonModalViewEnum.ActionConfirmationModal);
            _dialogService.ShowDialog("BaseModal", dialogParameters, null);
            BackgroundColorChangeLostFocusCommandExecute();
        }

        /// <summary>
        ///     Controls what is executed when the user cancels a sent friend request.
        /// </summary>
        private void CancelSentRequestCommandExecute()
        {
            // Does the same as RemoveFriendCommandExecute: both open the confirmation modal with
            // this row's list object as TargetUser.
            IsCancelModalOpen = true;
            var dialogParameters = new DialogParameters();
            dialogParameters.Add("TargetUser", ListObject);
            dialogParameters.Add("ViewEnum", CommonModalViewEnum.ActionConfirmationModal);
            _dialogService.ShowDialog("BaseModal", dialogParameters, null);
            BackgroundColorChangeLostFocusCommandExecute();
        }

        /// <summary>
        ///     Reports a user
        /// </summary>
        private void ReportFriendCommandExecute()
        {
            // Sets the feedback flag and publishes an event with no payload. Unlike block and
            // remove, it opens no dialog here and does not clear the row highlight.
            IsFeedbackModalOpen = true;
            _eventAggregator.GetEvent<FriendsGamerHandleFeedbackEvent>().Publish();
        }

        /// <summary>
        ///     Triggered when the user enters the secondary button.
        /// </summary>
        private void EnterSecondaryButtonCommandExecute()
        {
            // Shows the hover flyout for every list type; only Received rows also switch to the
            // hover cancel icon.
            ShowSecondaryButtonHoverText = Visibility.Visible;

            if (ListType == FriendsWidgetDropDownEnums.Received)
            {
                SecondaryButtonImageSource = CancelRequestHoverImageSource;
            }
        }

        /// <summary>
        ///     Triggered when the user exits the secondary button.
        /// </summary>
        private void LeaveSecondaryButtonCommandExecute()
        {
            // Mirror of the enter handler: hides the flyout and, for Received rows, restores the
            // default cancel icon.
            ShowSecondaryButtonHoverText = Visibility.Collapsed;

            if (ListType == FriendsWidgetDropDownEnums.Received)
            {
                SecondaryButtonImageSource = CancelRequestDefaultImageSource;
            }
        }

        /// <summary>
        ///     Triggered when the user enters the friend request button.
        /// </summary>
        private void EnterAddFriendCommandExecute()
        {
            IsAcceptOnMouseOver = Visibility.Visible;
        }

        /// <summary>
        ///     Triggered when the user exits the friend request button.
        /// </summary>
        private void LeaveAddFriendCommandExecute()
        {
            IsAcceptOnMouseOver = Visibility.Collapsed;
        }

        /// <summary>
        ///     Triggered when user presses the friend request button.
        /// </summary>
        private void PressAddFriendCommandExecute()
        {
            // Only Received rows accept. The request runs on the thread pool, and the spinner is
            // hidden whether the accept completes or throws. Its result is awaited but not
            // inspected.
            if (ListType == FriendsWidgetDropDownEnums.Received)
            {
                ShowProcessSpinner(true);

                Task.Run(async () =>
                {
                    try
                    {
                        await _friendsWidgetHelper.AcceptFriendRequestAsyncBool(ListObject);

                        ShowProcessSpinner(false);
                    }
                    catch (Exception)
                    {
                        ShowProcessSpinner(false);
                    }
                });
            }
        }

        /// <summary>
        ///     Triggered when the user presses the secondary button.
        /// </summary>
        private void PressedSecondaryButtonCommandExecute()
        {
            if (ListType == FriendsWidgetDropDownEnums.Received)
            {
                // The pressed icon goes through the dispatcher. Then the reject runs on the thread
                // pool with the same spinner handling as accept, logging any exception.
                CallUiThread(() => { SecondaryButtonImageSource = CancelRequestPressedImageSource; });

                ShowProcessSpinner(true);

                Task.Run(async () =>
                {
                    try
                    {
                        await _friendsWidgetHelper.RejectFriendRequestAsyncBool(ListObject);

                        ShowProcessSpinner(false);
                    }
                    catch (Exception e)
                    {
                        ShowProcessSpinner(false);

                        Log.Error(e.ToString());
                    }
                });
            }
            else if (ListType == FriendsWidgetDropDownEnums.EveryoneOnOmen)
            {
                // add
                if (!ListObject.IsSentRequest && !ListObject.IsBlocked)
                {
                    // A send starts only when no request is pending and the user is not blocked.
                    // This catch covers exceptions thrown while starting the send; failures inside
                    // the request are handled in HandleSendFriendRequestAsync.
                    try
                    {
                        ShowAddRejectProcessSpinner(true);

                        HandleSendFriendRequestAsync();
                    }
                    catch (Exception e)
                    {
                        ShowAddRejectProcessSpinner(false);

                        Log.Error(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Sends the request on the thread pool and returns at once without waiting. The returned
        /// string decides the outcome: empty means success, a result ending in errorCode:11001
        /// opens the accept-friend dialog, and anything else is logged.
        /// </summary>
        internal void HandleSendFriendRequestAsync()
        {
            Task.Run(async () =>
            {
                string sendStatus;
                // An exception hides the spinner, logs it and returns early, so the checks below
                // never read an unassigned status.
                try
                {
                    sendStatus = await _friendsWidgetHelper.SendFriendRequestAsyncString(ListObject);
                }
                catch (Exception e)
                {
                    ShowAddRejectProcessSpinner(false);

                    Log.Error(e.ToString());
                    return;
                }

                // On success, the spinner is hidden and the button moves to its sent-request face
                // through the dispatcher, matching the constructor's IsSentRequest branch.
                if (sendStatus == string.Empty)
                {
                    ShowAddRejectProcessSpinner(false);

                    CallUiThread(() =>
                    {
                        SecondaryButtonHoverText = Resources.FriendRequestSent;
                        SecondaryButtonBackgroundColorTransparent = true;
                        SecondaryButtonBorderColor = new SolidColorBrush(Colors.Transparent);
                        IsSecondButtonAddFriend = false;
                        IsSecondButtonSentRequest = true;
                        SecondaryButtonImageDimmensions = 24;
                    });
                }
                else if (sendStatus.EndsWith("errorCode:11001"))
                {
                    // For this result the spinner stays up, IsSentRequest is cleared, and the
                    // accept-friend dialog opens. HandleAccpetFriendModalEvent later hides the
                    // spinner.
                    CallUiThread(() =>
                    {
                        ListObject.IsSentRequest = false;

                        var dialogParameters = new DialogParameters();
                        dialogParameters.Add("AcceptFriendRequestId", ListObject);
                        // Subscribing before ShowDialog lets the dialog's close event reach this
                        // row; the handler unsubscribes itself afterwards.
                        _eventAggregator.GetEvent<AcceptFriendModalClosed>()
                            .Subscribe(HandleAccpetFriendModalEvent);
                        _dialogService.ShowDialog("AcceptFriendDialog", dialogParameters, null);
                    });
                }
                else
                {
                    // Any other non-empty result restores the buttons and is logged as an error.
                    ShowAddRejectProcessSpinner(false);

                    Log.Error(sendStatus);
                }
            });
        }

        /// <summary>
        /// This method set the buttons to appropiate status 
        /// </summary>
        /// <param name="closeReason"> accepted, rejected or not selected </param>
        public virtual void HandleAccpetFriendModalEvent(string closeReason)
        {
            // Hides the spinner whatever the reason. Only "accepted" changes the button, to the
            // same sent-request face a successful send gives; "none", "decline" and unknown
            // strings leave it as is.
            ShowAddRejectProcessSpinner(false);

            switch (closeReason)
            {
                case "none":
                    break;
                case "accepted":
                    CallUiThread(() =>
                    {
                        SecondaryButtonHoverText = Resources.FriendRequestSent;
                        SecondaryButtonBackgroundColorTransparent = true;
                        SecondaryButtonBorderColor = new SolidColorBrush(Colors.Transparent);
                        IsSecondButtonAddFriend = false;
                        IsSecondButtonSentRequest = true;
                        SecondaryButtonImageDimmensions = 24;
                    });
                    break;
                case "decline":
                    break;
            }

            // Unsubscribing stops a later close of another accept dialog from updating this row
            // again.
            _eventAggregator.GetEvent<AcceptFriendModalClosed>().Unsubscribe(HandleAccpetFriendModalEvent);
        }

        /// <summary>
        ///     Checks if OASIS is installed by looking in the appdata packages for the launcher folders
        /// </summary>
        /// <returns></returns>
        internal virtual bool IsOasisInstalled()
        {
            // Looks in the Packages folder under local application data and returns true when any
            // directory path contains the fixed marker text. Directory.EnumerateDirectories throws
            // DirectoryNotFoundException if that folder is absent.
            var packageFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Packages");

            return Directory.EnumerateDirectories(packageFolderPath).Where(x => x.Contains("OMENSpectate")).Count() > 0;
        }

        /// <summary>
        ///     Always run actions containing UI dispatcher calls inside a Task.Run in order to not block the main thread
        /// </summary>
        internal virtual void CallUiThread(Action action)
        {
            // Logs the call, queues the action on the application dispatcher with InvokeAsync and
            // returns without waiting, so thread-pool callers never block and the action runs
            // later on the UI thread. Application.Current must be non-null.
            Log.Info("CallUiThread");

            Application.Current.Dispatcher.InvokeAsync(action).Task.ConfigureAwait(false);
        }

        #endregion

        #region overflow section

        /// <summary>
        ///     Triggered when the user enters the overflow menu button.
        /// </summary>
        private void EnterOverflowMenuCommandExecute()
        {
            // The hover image applies even while a context menu is open.
            OverflowMenuImageSource = OverflowMenuHoverImageSource;
        }

        /// <summary>
        ///     Triggered when the user exits the overflow menu button.
        /// </summary>
        private void LeaveOverflowMenuCommandExecute()
        {
            // While a context menu is open the pressed icon stays, so leaving the button does not
            // undo PressedOverflowMenuCommandExecute.
            if (IsOpenContextMenu)
            {
                return;
            }

            OverflowMenuImageSource = OverflowMenuDefaultImageSource;
        }

        /// <summary>
        ///     Triggered when the user presses the overflow menu button.
        /// </summary>
        public void PressedOverflowMenuCommandExecute()
        {
            // Keeps the button row faded in while the menu is open, except on Offline rows.
            // IsOpenContextMenu is static, so once set it pauses lost-focus handling and
            // overflow-leave resets on every row until it is cleared, for example by constructing
            // a new row.
            if (ListType != FriendsWidgetDropDownEnums.Offline)
            {
                ButtonRowGradientOpacity = true;
            }

            IsOpenContextMenu = true;
            OverflowMenuImageSource = OverflowMenuPressedImageSource;
        }

        #endregion

        #region process spinner

        /// <summary>
        ///     Show or hide the process spinner.
        /// </summary>
        /// <param name="ShowSpinner">Whether to show or hide the process spinner.</param>
        private void ShowProcessSpinner(bool ShowSpinner)
        {
            // Used by accept and reject. Showing the spinner hides the received list and both
            // buttons behind it; hiding it shows all three again.
            if (ShowSpinner)
            {
                ReceivedListVisibility = Visibility.Collapsed;
                SecondaryButtonVisibility = Visibility.Collapsed;
                OverflowMenuVisibility = Visibility.Collapsed;
                ProcessSpinnerVisibility = Visibility.Visible;
            }
            else
            {
                ReceivedListVisibility = Visibility.Visible;
                SecondaryButtonVisibility = Visibility.Visible;
                OverflowMenuVisibility = Visibility.Visible;
                ProcessSpinnerVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        ///     Show or hide the process spinner.
        /// </summary>
        /// <param name="ShowSpinner">Whether to show or hide the process spinner.</param>
        private void ShowAddRejectProcessSpinner(bool ShowSpinner)
        {
            // Same as ShowProcessSpinner, but leaves ReceivedListVisibility alone; it serves the
            // send-request path, whose rows do not show the received list.
            if (ShowSpinner)
            {
                SecondaryButtonVisibility = Visibility.Collapsed;
                OverflowMenuVisibility = Visibility.Collapsed;
                ProcessSpinnerVisibility = Visibility.Visible;
            }
            else
            {
                SecondaryButtonVisibility = Visibility.Visible;
                OverflowMenuVisibility = Visibility.Visible;
                ProcessSpinnerVisibility = Visibility.Collapsed;
            }
        }

        #endregion
        private SolidColorBrush _backgroundColor;

        /// <summary>
        /// Assigned only in the constructor and read by the gain-focus handler.
        /// </summary>
        private FriendsListStatusEnum _currentStatus;

        private ImageSource _statusImageSource;
        private ImageSource _avatarImageSource;
        private ImageSource _addFriendImageSource;

        private bool _isSecondButtonStartOasis;
        private bool _isSecondButtonSentRequest;
        private bool _isSecondButtonCancelRequest;
        private bool _isSecondButtonAddFriend;
        private bool _isStartOasisButtonClicked;

        private string _overflowMenuRemoveFriendAutoId;
        private string _overflowMenuReportAutoId;
        private string _overflowMenuBlockAutoId;
        private string _secondaryButtonHoverTextAutoId;
        private string _friendsAcceptAutoId;
        private string _avatarImageAutoId;
        private string _userStatusAutoId;
        private string _gamerHandleAutoId;
        private string _statusInfoTextAutoId;
        private string _cancelAutoId;
        private string _addFriendImageAutoId;
        private string _secondaryButtonImageAutoId;
        private string _overflowMenuImageAutoId;

        /// <summary>
        /// Assigned by LoadGif and stopped in Timer_Tick; null until LoadGif runs.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timer;
    }
}
