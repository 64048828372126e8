/*
 * View model for the avatar editing modal. It tracks the chosen avatar file name and its medium
 * and small previews from SelectedAvatarImageChangedEvent, and enables Save from
 * ChooseAvatarChangeSaveEnabledEvent. On save it checks the network, shows a spinner and sends the
 * account update on a background task. It then either publishes the avatar change events or shows
 * an error dialog, marshalling each UI step back through the dispatcher. Closing goes through
 * CloseAvatarModal, which this instance also handles by publishing CloseCommonModalEvent.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Features.Services.Login.Modal.LoginModalAnalytics;
using IXVEVO.Omen.Features.Services.Login.Modal.Events;
using IXVEVO.Omen.Features.Services.Login.Modal.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Events;
using BaseOAuthClient = IXVEVO.UnifiedLogin.OAuth.BaseOAuthClient;
using Networking = IXVEVO.Omen.Core.Utilities.Networking;

namespace IXVEVO.Omen.Features.Services.Login.Modal.ViewModels
{
    public class ChooseAvatarViewModel : BindableBase, INavigationAware
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// A second aggregator from Mediator, used only to publish ProfileInfoForDisplayUpdated
        /// after a successful save.
        /// </summary>
        private readonly IEventAggregator _mediatorEventAggregator;
        private readonly IDialogService _dialogService;
        private BaseOAuthClient _clientConfig;
        private string _subTitleText;
        private string _titleText;
        private string _cancelText;
        private string _saveText;
        private string _selectedAvatarName;
        private string _avatarName;
        private readonly AccountInfoHelper _accountInfoHelper;
        /// <summary>
        /// Both previews start as the default avatar resources, so the modal shows an image before
        /// any selection event arrives.
        /// </summary>
        private ImageSource _selectedImageSourceSmall = (ImageSource)Application.Current.FindResource("AvatarDefaultImageSmallUri");
        private ImageSource _selectedImageSource = (ImageSource)Application.Current.FindResource("AvatarDefaultImageMediumUri");
        /// <summary>
        /// Store created here rather than injected; it supplies AvatarBasePath, the folder
        /// non-default avatar file names are resolved against.
        /// </summary>
        private readonly IOCCCommonStore _store = new OCCCommonStore();
        private bool _isSaveEnabled;

        private IRegionManager RegionManager { get; }

        private Visibility _saveButtonVisibility;
        /// <summary>
        /// Spinner starts hidden while the button field starts at its default value, Visible, so
        /// the Save button shows initially.
        /// </summary>
        private Visibility _saveSpinnerVisability = Visibility.Hidden;

        /// <summary>
        /// Bound to the Save button; each execution goes through the network check in
        /// HandleSaveAndSpinner.
        /// </summary>
        public DelegateCommand SaveAvatar => new DelegateCommand(HandleSaveAndSpinner);

        public string SelectedAvatarName
        {
            get { return _selectedAvatarName; }
            set { SetProperty(ref _selectedAvatarName, value); }
        }

        public string AvatarName
        {
            get { return _avatarName; }
            set { SetProperty(ref _avatarName, value); }
        }

        public BaseOAuthClient ClientConfig
        {
            get { return _clientConfig; }
            set { SetProperty(ref _clientConfig, value); }
        }

        public string CancelText
        {
            get { return _cancelText; }
            set { SetProperty(ref _cancelText, value); }
        }

        public string SaveText
        {
            get { return _saveText; }
            set { SetProperty(ref _saveText, value); }
        }

        public string TitleText
        {
            get { return _titleText; }
            set { SetProperty(ref _titleText, value); }
        }

        public string SubTitleText
        {
            get { return _subTitleText; }
            set { SetProperty(ref _subTitleText, value); }
        }

        public ImageSource SelectedImageSource
        {
            get { return _selectedImageSource; }
            set { SetProperty(ref _selectedImageSource, value); }
        }

        public ImageSource SelectedImageSourceSmall
        {
            get { return _selectedImageSourceSmall; }
            set { SetProperty(ref _selectedImageSourceSmall, value); }
        }

        public bool IsSaveEnabled
        {
            get { return _isSaveEnabled; }
            set { SetProperty(ref _isSaveEnabled, value); }
        }

        public Visibility SaveButtonVisibility
        {
            get
            {
                return _saveButtonVisibility;
            }
            set { SetProperty(ref _saveButtonVisibility, value); }
        }
        public Visibility SaveSpinnerVisability
        {
            get { return _saveSpinnerVisability; }
            set { SetProperty(ref _saveSpinnerVisability, value); }
        }
        public bool CustomError { get; set; }

        /// <summary>
        /// Initial titles and button texts are set here from resources, and the three handlers are
        /// subscribed to run on the UI thread.
        /// </summary>
        public ChooseAvatarViewModel(
                IEventAggregator eventAggregator,
                IRegionManager regionManager,
                IDialogService dialogService
            )
        {
            _eventAggregator = eventAggregator;
            _mediatorEventAggregator = Mediator.EventAggregator;
            _dialogService = dialogService;
            RegionManager = regionManager;
            TitleText = Properties.Resources.Avatar_Edit.ToUpper();
            CancelText = Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase;
            SaveText = Properties.Resources.Text_Save.ToUpper();
            SubTitleText = Properties.Resources.Avatar_Choose;
            _accountInfoHelper = new AccountInfoHelper();

            // Each Unsubscribe before Subscribe keeps the handler registered at most once for this
            // instance.
            _eventAggregator.GetEvent<SelectedAvatarImageChangedEvent>().Unsubscribe(HandleSelectedAvatarImageChange);
            _eventAggregator.GetEvent<SelectedAvatarImageChangedEvent>().Subscribe(HandleSelectedAvatarImageChange, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEvent>().Unsubscribe(HandleSaveEnabled);
            _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEvent>().Subscribe(HandleSaveEnabled, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CloseAvatarModal>().Unsubscribe(HandleCloseAvatarModal);
            _eventAggregator.GetEvent<CloseAvatarModal>().Subscribe(HandleCloseAvatarModal, ThreadOption.UIThread);
            CloseModal = new DelegateCommand(CloseModalAction);
            // Starts empty, so saving before any selection would pass an empty name to
            // GetSelectedAvatarName.
            _selectedAvatarName = string.Empty;
        }

        /// <summary>
        /// Called from the background save task, so all UI work is pushed through
        /// Dispatcher.Invoke.
        /// </summary>
        private void ShowSaveFailed()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Closes the avatar modal before the error dialog opens, so the two are never
                // shown together.
                _eventAggregator.GetEvent<CloseAvatarModal>().Publish();
                var parameters = new DialogParameters
                {
                    { "ViewEnum", LoginModalEnum.ErrorModal },
                    { "ErrorMessage", Properties.Resources.Avatar_User_Update_Fail }
                };
                // Shows the ErrorModal view inside "BaseModalView" with the update-failure text;
                // no callback is passed.
                _dialogService.ShowDialog("BaseModalView", parameters, null);
            });
            // A separate Invoke that runs after the first one returns, putting the Save button
            // back in place of the spinner.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowSaveSpinner(false);
            });
        }

        /// <summary>
        /// The spinner and the Save button swap visibility, so exactly one of them is visible after
        /// each call.
        /// </summary>
        private void ShowSaveSpinner(bool showSpinner)
        {
            if(showSpinner)
            {
                SaveSpinnerVisability = Visibility.Visible;
                SaveButtonVisibility = Visibility.Hidden;

            }
            else
            {
                SaveSpinnerVisability = Visibility.Hidden;
                SaveButtonVisibility = Visibility.Visible;

            }
        }

        /// <summary>
        /// Without internet an unavailable-network dialog is shown and nothing else happens; the
        /// spinner is never turned on.
        /// </summary>
        private void HandleSaveAndSpinner()
        {
            if (!Networking.IsInternetAvailable)
            {
                var parameters = new DialogParameters
                    {
                        { "ErrorMessage", Properties.Resources.Network_Unavailable },
                        { "ViewEnum", CommonModalViewEnum.UnavailableNetworkModal }
                    };
                _dialogService.ShowDialog("BaseModal", parameters, null);
                return;
            }

            ShowSaveSpinner(true);

            // The save runs on the thread pool so the UI thread stays free while the spinner
            // shows. Exceptions from SaveAvatarCommand are logged and routed to the same failure
            // path as a rejected response.
            Task.Run(async () =>
            {
                try
                {
                    await SaveAvatarCommand();
                }
                catch (Exception ex)
                {
                    this.LogInfo($"ChooseAvatarViewModel - HandleSaveAndSpinner: Avatar image Save failed: {ex.Message}");
                    ShowSaveFailed();
                }
            });
        }

        /// <summary>
        /// Runs on the UI thread. The image name is a file name under AvatarBasePath, or the
        /// default-image constant.
        /// </summary>
        private void HandleSelectedAvatarImageChange(string selectedImage)
        {
            // Choosing the default image resets both previews and records the default name.
            if (selectedImage == Constants.DefaultAvatarImage)
            {
                var bitmapImageMedium = new BitmapImage(new Uri(Application.Current.FindResource("AvatarDefaultImageMediumUri").ToString()));
                var bitmapImageSmall = new BitmapImage(new Uri(Application.Current.FindResource("AvatarDefaultImageSmallUri").ToString()));
                SelectedImageSource = bitmapImageMedium;
                SelectedImageSourceSmall = bitmapImageSmall;
                SelectedAvatarName = selectedImage;
            }
            else
            {
                try
                {

                var source = new Uri(System.IO.Path.Combine(_store.AvatarBasePath, selectedImage));
                    var bitmapImageMedium = new BitmapImage(source);
                    // The small preview is found by name: "Retro_160x160.png" becomes
                    // "Retro_32x32.png" in the same folder. A name without "160x160" is left as
                    // is, so both previews load the same file.
                    var imageNameSmall = selectedImage.Replace("160x160", "32x32");
                    var sourceSmall = new Uri(Path.Combine(_store.AvatarBasePath, imageNameSmall));
                    var bitmapImageSmall = new BitmapImage(sourceSmall);
                    // Properties are assigned only after both bitmaps are built, so if either load
                    // throws, the previous previews and SelectedAvatarName stay as they were.
                    SelectedImageSource = bitmapImageMedium;
                    SelectedImageSourceSmall = bitmapImageSmall;
                    SelectedAvatarName = selectedImage;
                }
                catch (Exception ex)
                {
                    this.LogInfo($"Avatar selection failed: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Virtual like the other helpers SaveAvatarCommand calls, so a subclass can replace each
        /// step of the save.
        /// </summary>
        public virtual WELVAVELClientConfig GetWELVAVELClientConfig() => new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);

        /// <summary>
        /// Token, ID and similar fields are sent empty, while name, e-mail and handle come
        /// from the locally stored account. The avatar ID is looked up from the selected file name.
        /// </summary>
        public virtual AccountInfo GetAccountInfoToSave() {
            // The locally stored account supplies the fields that must survive the update
            // unchanged.
            var existingAccountInfo = _accountInfoHelper.GetAccountInfoFromLocalStorage();
            return new AccountInfo(
                token: "",
                refreshToken: "",
                userID: "",
                username: existingAccountInfo.UserName,
                firstName: existingAccountInfo.FirstName,
                lastName: existingAccountInfo.LastName,
                gamerHandle: existingAccountInfo.GamerHandle,
                gamerHandleCount: "",
                avatarId: AvatarImageMetadataList.Instance.GetAvatarIdFromAvatarName(SelectedAvatarName),
                avatarName: SelectedAvatarName,
                identityProvider: "",
                countryResidence: "",
                showFriendWidgetToolTip: "",
                showFirstFriendAnimation: ""
            );
        }

        /// <summary>
        /// Awaits the account helper's update call; its response carries sessionMgrResult, which
        /// SaveAvatarCommand checks.
        /// </summary>
        public virtual async Task<SetUserInfoResponse> SetAccountInfo(AccountInfo accountInfo) => await _accountInfoHelper.SetAccountInfo(accountInfo);

        /// <summary>
        /// Drops everything from the last underscore onward, e.g. "Retro_160x160.png" gives
        /// "Retro". A name with no underscore is returned whole.
        /// </summary>
        public virtual string GetSelectedAvatarName() => SelectedAvatarName.LastIndexOf('_') < 0 ? SelectedAvatarName : SelectedAvatarName.Substring(0, SelectedAvatarName.LastIndexOf('_'));

        /// <summary>
        /// Runs on the background task started by HandleSaveAndSpinner. It returns true after a
        /// successful update and false after a rejected one; exceptions propagate to that task's
        /// catch.
        /// </summary>
        public async Task<bool> SaveAvatarCommand()
        {
            ClientConfig = GetWELVAVELClientConfig();
            // The trimmed name, e.g. "Retro" from "Retro_160x160.png", is used only for analytics.
            // The events below carry the full file name.
            var avatarCategoryAndFilename = GetSelectedAvatarName();
            
            var accountInfo = GetAccountInfoToSave();
            var response = await SetAccountInfo(accountInfo);

            this.LogInfo($"ChooseAvatarViewModel - SaveAvatarCommand: Avatar image Save response: {response}");
            // A false sessionMgrResult triggers the failure dialog here; the spinner is reset
            // inside ShowSaveFailed.
            if (!response.sessionMgrResult)
            {
                this.LogInfo("ChooseAvatarViewModel - SaveAvatarCommand: Avatar image Save failed");
                ShowSaveFailed();
                return false;
            }
            else
            {
                this.LogInfo("ChooseAvatarViewModel - SaveAvatarCommand: Avatar image Save Succesfully");
                // The avatar change events and the profile refresh are published on the UI thread
                // so subscribers can update bound views directly.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<AvatarImageChanged>().Publish(SelectedAvatarName);

                    _eventAggregator.GetEvent<AvatarImageChangedUnified>().Publish(SelectedAvatarName);
                    _mediatorEventAggregator.GetEvent<ProfileInfoForDisplayUpdated>().Publish();
                });
                // The analytics task is started but not awaited, so closing the modal does not
                // wait for it.
                LoginModalAnalyticsCalls.EditAvatarSave(avatarCategoryAndFilename).ConfigureAwait(false);
                // Closing is published only after the change events, so listeners receive the new
                // avatar before the modal goes away.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<CloseAvatarModal>().Publish();
                });
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowSaveSpinner(false);
                });
                return true;
            }
        }

        /// <summary>
        /// Reached from CloseAvatarModal, including the publish in ShowSaveFailed and after a
        /// successful save, and turns it into the common modal close.
        /// </summary>
        private void HandleCloseAvatarModal()
        {
            CloseModalAction();
        }

        /// <summary>
        /// Runs on the UI thread from ChooseAvatarChangeSaveEnabledEvent; IsSaveEnabled gates the
        /// Save button.
        /// </summary>
        public void HandleSaveEnabled(bool saveEnabled)
        {
            IsSaveEnabled = saveEnabled;
        }

        public void CloseModalAction()
        {
            _eventAggregator.GetEvent<CloseCommonModalEvent>().Publish();
        }

        /// <summary>
        /// Each navigation here records an edit-avatar click for analytics without waiting for it.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            LoginModalAnalytics.LoginModalAnalyticsCalls.EditAvatarClicked().ConfigureAwait(false);
            // A missing or null "avatarName" parameter leaves AvatarName at its previous value,
            // null on first use.
            if (navigationContext.Parameters.TryGetValue("avatarName", out string avatarName))
            {
                if (avatarName != null)
                    this.AvatarName = avatarName;
            }

            // Loads the avatar picker into the bottom region, then tells it which avatar is
            // current via GetCurrentAvatarName.
            RegionManager.RequestNavigate("AvatarBottomRegion", "AvatarSelectView");
            _eventAggregator.GetEvent<GetCurrentAvatarName>().Publish(AvatarName);
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance on later navigations instead of creating a
        /// new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) { return true; }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public DelegateCommand CloseModal { get; set; }
    }
}
