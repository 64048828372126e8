/*
 * Backs the account edit panel. It loads the signed-in user's cached profile into editable fields
 * and keeps a copy of the loaded values as a baseline. Save is enabled only when a field differs
 * from that baseline and every validator check passes. Typing a gamer handle starts a background
 * availability check; its reply comes back through GamerHandleSuggestionsReturned and is accepted
 * only if it carries the timestamp of the latest request. Save runs HandleUpdateAccount off the UI
 * thread, writes returned data into AccountInfoCache, publishes profile events, then either
 * navigates back or maps backend errors to field errors or a dialog. Programmatic field
 * assignments must be wrapped in _holdBackendErrorCheck or _holdEmailBackendErrorCheck so that
 * restoring a value neither clears backend errors nor starts a new check.
 */
#region Using Directives

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows;

using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Login.Management.Events;
using IXVEVO.Omen.Features.Services.Login.Management.Utilities;
using BaseOAuthClient = IXVEVO.UnifiedLogin.OAuth.BaseOAuthClient;

#endregion

namespace IXVEVO.Omen.Features.Services.Login.Management.ViewModels
{
	public class AccountPanelEditViewModel : BindableBase, INavigationAware
	{
        #region private members

        /// <summary>
        /// Feature switches read here decide gamer handle visibility, whether avatar metadata and
        /// images are loaded, and whether the plain email-updated event is published after a save.
        /// </summary>
        private readonly IFeatureToggle _featureToggle;
        private readonly IRegionManager _regionManager;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Bound to the Save button's enabled state; UpdateIsSaveEnabled recomputes it on every
        /// edit, and loading and failed saves force it back to false.
        /// </summary>
        private bool _isSaveEnabled = false;
        /// <summary>
        /// Baselines from the last load or successful save; UpdateIsSaveEnabled compares the inputs
        /// against them, and Cancel and OnNavigatedFrom restore the inputs from them.
        /// </summary>
        private string _originalGamerHandleValue = "";
        private string _originalFirstNameValue;
        private string _originalLastNameValue;
        private string _originalEmailValue;
        /// <summary>
        /// Name given to AvatarAutoIDName when no avatar name is known; SetAvatarImage falls back
        /// to it together with the default image.
        /// </summary>
        private const string AVATAR_DEFAULT_IMAGE_NAME = "defaultImage";
        /// <summary>
        /// Set in OnNavigatedTo from the identity provider; while false, UpdateIsSaveEnabled
        /// neither validates the email nor compares it with its baseline.
        /// </summary>
        private bool _isChangeEmailEnabled = false;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, unlike the
        /// SetProperty-based properties in this class.
        /// </summary>
        public string AvatarAutoIDName
        {
            get
            {
                return _avatarAutoIDName;
            }
            set
            {
                _avatarAutoIDName = value;
                RaisePropertyChanged(nameof(AvatarAutoIDName));
            }
        }
        /// <summary>
        /// Avatar name that SetAvatarImage reads to pick the image; set from the cache on
        /// navigation and from AvatarImageChanged events.
        /// </summary>
        public string OriginalAvatarName 
        { 
            get => _originalAvatarName; 
            set
            {
                SetProperty(ref _originalAvatarName, value);
            }
        }
        public string OriginalAvatarId
        {
            get => _originalAvatarId;
            set
            {
                SetProperty(ref _originalAvatarId, value);
            }
        }
        /// <summary>
        /// Identity provider copied from the account info; OnNavigatedTo compares it to decide
        /// whether the email field can be edited.
        /// </summary>
        private string _identityProviderValue = "";
        public bool IsChangeEmailEnabled
        {
            get
            {
                return _isChangeEmailEnabled;
            }
            set
            {
                SetProperty(ref _isChangeEmailEnabled, value);
            }
        }
        public bool IsSaveEnabled
        {
            get
            {
                return _isSaveEnabled;
            }
            set
            {
                SetProperty(ref _isSaveEnabled, value);
            }
        }

        /// <summary>
        /// HandleAccountUpdateError compares it with the current input, so a backend error is shown
        /// only if the user has not typed a different handle since pressing Save.
        /// </summary>
        private string _gamerHandleSentDuringSave; //this is for comparison after the save happens.
        /// <summary>
        /// Supplies AvatarBasePath, the folder that SetAvatarImage joins avatar names onto.
        /// </summary>
        private readonly IOCCCommonStore _store = new OCCCommonStore();

        private readonly UnifiedLogin.Utilities.AccountInfoHelper _accountInfoHelper;

        /// <summary>
        /// While true, setting InputText_GamerHandle neither clears the backend error nor starts a
        /// validation request, so code can re-raise or restore the value without those side
        /// effects.
        /// </summary>
        private bool _holdBackendErrorCheck = false;
        /// <summary>
        /// Same role for InputText_EmailAddress: while true, the setter keeps the current email
        /// backend error.
        /// </summary>
        private bool _holdEmailBackendErrorCheck = false;


        private string _originalAvatarId = "";
        private string _originalAvatarName = "";
        #endregion
        public string Account_CardTitle { get; }
        public string TextBoxTitle_FirstName { get; }
        public string Avatar_Row { get; }
        public string TextBoxTitle_LastName { get; }
        public string TextBoxTitle_EmailAddress { get; }
        public string TextBoxTitle_GamerHandle { get; }
        #region Get/Sets

        private string _avatarAutoIDName = AVATAR_DEFAULT_IMAGE_NAME;

        public string Placeholder_GamerHandle { get; }

        public string GamerHandle_Suggestion_Avaliable { get; }

        public string SavingSpinnerText { get; }
        /// <summary>
        /// Timestamp of the newest validation request; CheckValidationReturn accepts only a
        /// response carrying this exact value, so replies to older, slower requests are dropped.
        /// </summary>
        private System.DateTime? _lastValidationRequestSent = null;
        private string _inputText_GamerHandle;
        public string InputText_GamerHandle
        {
            get
            {
                return _inputText_GamerHandle;
            }
            set
            {
                // SetProperty raises PropertyChanged only when the value actually changes, but the
                // validation and save check below run on every assignment regardless.
                SetProperty(ref _inputText_GamerHandle, value);
                if (!_holdBackendErrorCheck) //This is needed to allow setting the input text and not trigger a api call for check
                {
                    // Clearing the previous backend error first makes a stale in-use message
                    // disappear as soon as the user edits the handle.
                    AccountInfoValidator.Instance.GamerHandlerBackendError = "";
                    HandleCallGamerHandlerValidation();
                }

                UpdateIsSaveEnabled();
            }
        }
        private bool _isSuggestionEnable;
        /// <summary>
        /// Shows the suggestion row; turned on only by an accepted validation reply, and off when a
        /// new request starts, a suggestion is picked or the edit is cancelled.
        /// </summary>
        public bool IsSuggestionEnable
        {
            get
            {
                return _isSuggestionEnable;
            }
            set
            {
                SetProperty(ref _isSuggestionEnable, value);
            }
        }

        private string _gamerHandleSuggestion0;
        /// <summary>
        /// These three start as placeholder text from the constructor and are overwritten with the
        /// suggestions from an accepted reply.
        /// </summary>
        public string GamerHandleSuggestion0
        {
            get
            {
                return _gamerHandleSuggestion0;
            }
            set
            {
                SetProperty(ref _gamerHandleSuggestion0, value);
            }
        }
        private string _gamerHandleSuggestion1;
        public string GamerHandleSuggestion1
        {
            get
            {
                return _gamerHandleSuggestion1;
            }
            set
            {
                SetProperty(ref _gamerHandleSuggestion1, value);
            }
        }
        private string _gamerHandleSuggestion2;
        public string GamerHandleSuggestion2
        {
            get
            {
                return _gamerHandleSuggestion2;
            }
            set
            {
                SetProperty(ref _gamerHandleSuggestion2, value);
            }
        }

        private string _gTBackendErrorText;
        public string GTBackendErrorText
        {
            get
            {
                return _gTBackendErrorText;
            }
            set
            {
                SetProperty(ref _gTBackendErrorText, value);
            }
        }

        /// <summary>
        /// Stamps the request with DateTime.Now, hides old suggestions and runs the check on a
        /// worker thread so typing is not blocked. Example: typing "ab" at t1 and then "abc" at t2
        /// leaves _lastValidationRequestSent at t2, so the reply for "ab" is ignored by
        /// CheckValidationReturn.
        /// </summary>
        private void HandleCallGamerHandlerValidation()
        {

            DateTime curTime = DateTime.Now;
            _lastValidationRequestSent = curTime;
            IsSuggestionEnable = false;
            Task.Run(() => SendGamerHandleValidation(curTime));
        }

        /// <summary>
        /// Runs on a worker thread. The backend is called only when the typed handle differs from
        /// the loaded one; otherwise dynamicObj stays null and nothing is published. A reply is
        /// either a GamerHandleErrorResponse with an AutoSuggestion array or a SpringErrorResponse
        /// whose message embeds the suggestions, and in both cases the first three are published
        /// with the original call time.
        /// </summary>
        private void SendGamerHandleValidation(DateTime timeCalled)
        {
            dynamic dynamicObj = null;
            // A new client is created for every check and stored in ClientConfig, which
            // OnNavigatedTo later uses for the avatar metadata fetch.
            ClientConfig = GetWELVAVELClientConfig();
            if (ClientConfig != null && InputText_GamerHandle != _originalGamerHandleValue)
            {
                dynamicObj = ClientConfig.GamerHandleValidation(true, true, false, InputText_GamerHandle);
            }
            try
            {
                // The type test comes first, so AutoSuggestion is only read from a
                // GamerHandleErrorResponse.
                if (dynamicObj != null && dynamicObj is GamerHandleErrorResponse && dynamicObj.AutoSuggestion != null)
                {
                    // Suggestions are published only if the first one starts with the typed text
                    // or already has the validator's maximum handle length; for typed "ace", a
                    // first suggestion "ace12" passes.
                    if (dynamicObj.AutoSuggestion[0].StartsWith(InputText_GamerHandle)
                        || dynamicObj.AutoSuggestion[0].Length == UnifiedAccountInfoValidator.Instance.gamerHandlelengthValidMaxLength)
                    {
                        // Published instead of applied directly because this runs off the UI
                        // thread; CheckValidationReturn, subscribed in the constructor, receives
                        // it.
                        _eventAggregator.GetEvent<GamerHandleSuggestionsReturned>().Publish(new GamerHandlerSuggestionsResponse(dynamicObj.AutoSuggestion[0],
                                          dynamicObj.AutoSuggestion[1],
                                          dynamicObj.AutoSuggestion[2],
                                          timeCalled));
                    }
                }
                else if (dynamicObj != null && dynamicObj is SpringErrorResponse && dynamicObj.Message.Contains("Error code: 10003"))
                {
                    //This is a hacky way to grab the AutoSuggestion Array 
                    //Its based off our contract for hash map in WELVAVEL sdk
                    string message = dynamicObj.Message;
                    // The suggestions are the text between the last "[" and the last "]". Example:
                    // a message ending in ["ab1","ab2","ab3"] becomes ab1,ab2,ab3 once quotes are
                    // removed and splits into three entries.
                    int startIndex = message.LastIndexOf("[") + 1;
                    int endIndex = message.LastIndexOf("]");
                    message = message.Substring(startIndex, endIndex - startIndex).Replace("\"", "");
                    var arr = message.Split(',');
                    // Same acceptance rule as the GamerHandleErrorResponse branch above.
                    if (arr[0].StartsWith(InputText_GamerHandle) || arr[0].Length == UnifiedAccountInfoValidator.Instance.gamerHandlelengthValidMaxLength)
                    {
                        _eventAggregator.GetEvent<GamerHandleSuggestionsReturned>().Publish(new GamerHandlerSuggestionsResponse(arr[0],
                                      arr[1],
                                      arr[2],
                                      timeCalled));
                    }
                }
            }
            catch (Exception e)
            {
                // Parsing or indexing failures, such as fewer than three suggestions or a message
                // without brackets, end here and are only logged, so no suggestions are shown.
                CoreUtilitiesLogger.LogError("Error in parsing the validateGamerHandle response. " + e.Message);

            }
        }

        /// <summary>
        /// Receives every published suggestion reply; the timestamp match is the only filter, and a
        /// matching reply is treated as "handle already in use".
        /// </summary>
        private void CheckValidationReturn(GamerHandlerSuggestionsResponse validationObject)
        {
            DateTime timeReturned = validationObject.TimeCalled;
            if (timeReturned == _lastValidationRequestSent)
            {
                // Sets the in-use message on the shared validator so the handle field's validation
                // can show it.
                AccountInfoValidator.Instance.GamerHandlerBackendError = Properties.Resources.ErrorMessage_GamerHandle_In_Use + " " + Properties.Resources.ErrorMessage_Try_Another;
                string holder = InputText_GamerHandle;
                // The same value is reassigned with the hold flag set; since SetProperty ignores
                // an unchanged value, the explicit RaisePropertyChanged is what makes the binding
                // re-read the field and show the error, while the flag stops the setter from
                // clearing it or starting another check.
                _holdBackendErrorCheck = true;
                InputText_GamerHandle = holder;
                RaisePropertyChanged(nameof(InputText_GamerHandle));
                _holdBackendErrorCheck = false;
                IsSuggestionEnable = true;
                // Reads three entries, matching the three values packed by
                // SendGamerHandleValidation.
                GamerHandleSuggestion0 = validationObject.Suggestions[0];
                GamerHandleSuggestion1 = validationObject.Suggestions[1];
                GamerHandleSuggestion2 = validationObject.Suggestions[2];
            }

        }

        private string _inputText_FirstName;
        public string InputText_FirstName
        {
            get
            {
                return _inputText_FirstName;
            }
            set
            {
                // The name setters make no backend call; they only recompute IsSaveEnabled.
                SetProperty(ref _inputText_FirstName, value);
                UpdateIsSaveEnabled();
            }
        }

        private string _inputText_LastName;
        public string InputText_LastName
        {
            get
            {
                return _inputText_LastName;
            }
            set
            {
                SetProperty(ref _inputText_LastName, value);
                UpdateIsSaveEnabled();
            }
        }

        private string _inputText_EmailAddress;
        public string InputText_EmailAddress
        {
            get
            {
                return _inputText_EmailAddress;
            }
            set
            {
                SetProperty(ref _inputText_EmailAddress, value);
                // Only a normal edit clears the email backend error; HandleAccountUpdateError sets
                // the hold flag while re-raising the field so its new error survives.
                if (!_holdEmailBackendErrorCheck)
                {
                    AccountInfoValidator.Instance.EmailBackendError = "";
                }
                UpdateIsSaveEnabled();
            }
        }

        private BaseOAuthClient _clientConfig;

        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Global mediator aggregator, separate from the injected one; the email-update and
        /// profile-display messages go out here, while suggestion, avatar and profile-updated
        /// events use _eventAggregator.
        /// </summary>
        private readonly IEventAggregator _mediatorEventAggregator;

        private System.Windows.Media.ImageSource _avatarImageSource;

        public string BTN_Cancel { get; }
        public string BTN_Save { get; }

        private Visibility _avatarModalTextButtonVisibility;
        private Visibility _saveButtonVisibility;
        /// <summary>
        /// Starts hidden so the spinner appears only during a save.
        /// </summary>
        private Visibility _saveLoadingSpinnerVisibility = Visibility.Hidden;

        public System.Windows.Media.ImageSource AvatarImageSource
        {
            get
            {
                return _avatarImageSource;
            }
            set
            {
                SetProperty(ref _avatarImageSource, value);
            }
        }

        public BaseOAuthClient ClientConfig
        {
            get
            {
                return _clientConfig;
            }
            set
            {
                SetProperty(ref _clientConfig, value);
            }
        }
        /// <summary>
        /// Computed from the feature toggle on each read; this class raises no change notification
        /// for it, so a binding shows the value read when it was evaluated.
        /// </summary>
        public Visibility GamerHandleVisibility
        {
            get
            {
                if (!_featureToggle.ShouldEnableGamertag())
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
        public Visibility AvatarModalTextButtonVisibility
        {
            get
            {
                return _avatarModalTextButtonVisibility;
            }
            set
            {
                SetProperty(ref _avatarModalTextButtonVisibility, value);
            }
        }

        public Visibility SaveButtonVisibility
        {
            get
            {
                return _saveButtonVisibility;
            }
            set
            {
                SetProperty(ref _saveButtonVisibility, value);
            }
        }
        public Visibility SaveLoadingSpinnerVisibility
        {
            get
            {
                return _saveLoadingSpinnerVisibility;
            }
            set
            {
                SetProperty(ref _saveLoadingSpinnerVisibility, value);
            }
        }
        #endregion

        /// <summary>
        /// Expression-bodied, so each read of these command properties builds a new DelegateCommand
        /// around the handler.
        /// </summary>
        public DelegateCommand CancelCommand => new DelegateCommand(HandleCancelCommand);
        public DelegateCommand UpdateAccount => new DelegateCommand(HandleSpinnerAndAccountUpdate);
        public DelegateCommand<object> FillingSelectedSuggestion => new DelegateCommand<object>(HandleFillingSelectedSuggestion);
        public DelegateCommand AvatarModalCommand => new DelegateCommand(HandleOpenAvatarModal);
        /// <summary>
        /// Resolves display strings, sets empty inputs and placeholder suggestions, then subscribes
        /// the handlers. Setting InputText_GamerHandle here runs its setter, which queues a
        /// validation task; with input and baseline both empty, that task assigns ClientConfig but
        /// sends no request.
        /// </summary>
        public AccountPanelEditViewModel(IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IDialogService dialogService,
            IFeatureToggle featureToggle)
        {
            _featureToggle = featureToggle;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _mediatorEventAggregator = IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator;
            _dialogService = dialogService;
            _accountInfoHelper = new UnifiedLogin.Utilities.AccountInfoHelper();

            Account_CardTitle = Properties.Resources.Account_CardTitile.ToUpper();
            TextBoxTitle_GamerHandle = Properties.Resources.Account_Title_GamerHandle.ToUpper();
            TextBoxTitle_FirstName = Properties.Resources.Account_Title_FirstName.ToUpper();
            TextBoxTitle_LastName = Properties.Resources.Account_Title_LastName.ToUpper();
            TextBoxTitle_EmailAddress = Properties.Resources.Account_Title_EmailAddress.ToUpper();

            BTN_Cancel = Properties.Resources.BTN_Cancel;
            BTN_Save = Properties.Resources.BTN_Save.ToUpper();

            SavingSpinnerText = Properties.Resources.SavingSpinnerText;

            InputText_GamerHandle = "";
            InputText_EmailAddress = "";

            Placeholder_GamerHandle = Properties.Resources.Account_Placeholder_GamerHandle;
            GamerHandle_Suggestion_Avaliable = Properties.Resources.GamerHandle_Suggestion_Avaliable;
            // Placeholder text that stays until CheckValidationReturn writes real suggestions.
            GamerHandleSuggestion0 = "suggestion0";
            GamerHandleSuggestion1 = "suggestion1";
            GamerHandleSuggestion2 = "suggestion2";

            _eventAggregator.GetEvent<GamerHandleSuggestionsReturned>().Unsubscribe(CheckValidationReturn); //incase it has prior subscriptions.
            _eventAggregator.GetEvent<GamerHandleSuggestionsReturned>().Subscribe(CheckValidationReturn);

            _eventAggregator.GetEvent<Core.UI.Common.AvatarImageChanged>().Unsubscribe(AvatarImageChangedHandler);
            _eventAggregator.GetEvent<Core.UI.Common.AvatarImageChanged>().Subscribe(AvatarImageChangedHandler);
            _eventAggregator.GetEvent<UnifiedLogin.Events.UserProfileUpdatedEvent>().Unsubscribe(UserProfileUpdatedEventHandler);
            _eventAggregator.GetEvent<UnifiedLogin.Events.UserProfileUpdatedEvent>().Subscribe(UserProfileUpdatedEventHandler);

            // Avatar support decides both whether the choose-avatar button shows and the value
            // exposed in Avatar_Row.
            if (_featureToggle.ShouldEnableAvatar())
            {
                AvatarModalTextButtonVisibility = Visibility.Visible;
                Avatar_Row = "97";
            }
            else
            {
                AvatarModalTextButtonVisibility = Visibility.Collapsed;
                Avatar_Row = "auto"; //set Avatar_Row to 'auto' for normal operation
            }
        }

        /// <summary>
        /// Handles the updated cache published by SetUserManagementInfo; the handle is written with
        /// the hold flag so a server-confirmed value does not start a new availability check.
        /// </summary>
        private void UserProfileUpdatedEventHandler(UnifiedLogin.Utilities.AccountInfo data)
        {
            AvatarAutoIDName = data.AvatarName;
            _holdBackendErrorCheck = true;
            InputText_GamerHandle = data.GamerHandle;
            _holdBackendErrorCheck = false;
        }


        /// <summary>
        /// Virtual so a subclass can supply a different client; SendGamerHandleValidation calls it
        /// for every check.
        /// </summary>
        public virtual WELVAVELClientConfig GetWELVAVELClientConfig()
        {
            return new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);
        }

        /// <summary>
        /// Keeps this view model and AccountInfoCache in step with a newly chosen avatar; the id is
        /// looked up from the name in AvatarImageMetadataList before the image is reloaded.
        /// </summary>
        private void AvatarImageChangedHandler(string newAvatarName)
        {
            this.LogInfo($"AccountPanelEditViewModel - {nameof(AvatarImageChangedHandler)}: Avatar image Changed: {newAvatarName}");
            OriginalAvatarName = newAvatarName;

            // With no cached account, only this view model's avatar state changes.
            if (AccountInfoCache.AccountData != null)
            {
                AccountInfoCache.AccountData.AvatarName = newAvatarName;
                AccountInfoCache.AccountData.AvatarId = Core.Utilities.AvatarImageMetadataList.Instance.GetAvatarIdFromAvatarName(newAvatarName);
            }

            AvatarAutoIDName = newAvatarName;
            SetAvatarImage();
        }

        /// <summary>
        /// Opens the shared modal in avatar picker mode with the current avatar name; the callback
        /// is null, so this method reads no result, and avatar changes are applied by
        /// AvatarImageChangedHandler.
        /// </summary>
        private void HandleOpenAvatarModal()
        {
            var parameters = new DialogParameters();
            parameters.Add("ViewEnum", Modal.Utilities.LoginModalEnum.ChooseAvatarModal);
            parameters.Add("avatarName", _originalAvatarName);
            _dialogService.ShowDialog("BaseModalView", parameters, null);
        }

        /// <summary>
        /// Checks connectivity first. With a connection it swaps Save for the spinner and runs
        /// HandleUpdateAccount on a worker thread, which hides the spinner again at its end;
        /// without one it shows the network-unavailable modal and leaves the fields as they are.
        /// </summary>
        private void HandleSpinnerAndAccountUpdate() {
            if (Core.Utilities.Networking.IsInternetAvailable)
            {
                ShowSaveSpinner(true);
                Task.Run(async () => await HandleUpdateAccount());
            }

            else
            {
                var parameters = new DialogParameters();
                parameters.Add("ErrorMessage", Properties.Resources.Network_Unavailable);
                parameters.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                _dialogService.ShowDialog("BaseModal", parameters, null);
            }
        }

        private void ShowSaveSpinner(bool showSpinner)
        {
            if (showSpinner)
            {
                SaveLoadingSpinnerVisibility = Visibility.Visible;
                SaveButtonVisibility = Visibility.Hidden;
            }
            else
            {
                SaveLoadingSpinnerVisibility = Visibility.Hidden;
                SaveButtonVisibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// The command parameter is read through reflection as any object with a string Text
        /// property. Setting InputText_GamerHandle without the hold flag starts a fresh
        /// availability check for the picked suggestion.
        /// </summary>
        private void HandleFillingSelectedSuggestion(object gHsuggestion)
        {
            AccountInfoValidator.Instance.GamerHandlerBackendError = "";
            var gHsuggestionString = gHsuggestion.GetType().GetProperty("Text");
            InputText_GamerHandle = (string)gHsuggestionString.GetValue(gHsuggestion, null);
            IsSuggestionEnable = false;

        }

        /// <summary>
        /// Fills the baselines from AccountInfoCache.AccountData and returns false when nothing is
        /// cached or copying throws. Null fields are replaced with "" on the cached object itself,
        /// so string.Copy, which rejects null, gets a value and both cache and baselines hold empty
        /// strings instead of nulls.
        /// </summary>
        private bool GetUserManagementInfo()
        {
            AccountInfo accountInfo = AccountInfoCache.AccountData;
            bool retVal;
            if (accountInfo != null)
            {
                if (accountInfo.GamerHandle == null)
                {
                    accountInfo.GamerHandle = "";
                }
                if (accountInfo.AvatarName == null)
                {
                    accountInfo.AvatarName = "";
                }
                if (accountInfo.AvatarId == null)
                {
                    accountInfo.AvatarId = "";
                }
                if (accountInfo.FirstName == null)
                {
                    accountInfo.FirstName = "";
                }
                if (accountInfo.LastName == null)
                {
                    accountInfo.LastName = "";
                }
                if (accountInfo.UserName == null)
                {
                    accountInfo.UserName = "";
                }
                if (accountInfo.IdentityProvider == null)
                {
                    accountInfo.IdentityProvider = "";
                }
                try
                {
                    _originalFirstNameValue = string.Copy(accountInfo.FirstName);
                    _originalLastNameValue = string.Copy(accountInfo.LastName);
                    _originalEmailValue = string.Copy(accountInfo.UserName);
                    _originalGamerHandleValue = string.Copy(accountInfo.GamerHandle);
                    _identityProviderValue = string.Copy(accountInfo.IdentityProvider);
                    _originalAvatarName = string.Copy(accountInfo.AvatarName);
                    _originalAvatarId = string.Copy(accountInfo.AvatarId);
                    retVal = true;
                }
                catch
                {
                    CoreUtilitiesLogger.LogError("unable to copy accountInfo cache");
                    retVal = false;
                }
            }
            else
            {
                return false;
            }
            return retVal;
        }

        /// <summary>
        /// Fetches the profile through the client's ref-parameter call instead of the cache; avatar
        /// baselines are filled only when avatars are enabled, and the avatar id baseline takes the
        /// returned avatarUri value.
        /// </summary>
        private bool LegacyGetUserManagementInfo()
        {
            ClientConfig = new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);
            string first = "";
            string last = "";
            string email = "";
            string gamerHandle = "";
            string avatarUri = "";
            string avatarName = "";
            string identityProvider = "";
            if (ClientConfig.GetUserManagementInfo(ref first,
                ref last,
                ref email,
                ref gamerHandle,
                ref avatarUri,
                ref avatarName,
                ref identityProvider))
            {
                _originalFirstNameValue = string.Copy(first);
                _originalLastNameValue = string.Copy(last);
                _originalEmailValue = string.Copy(email);
                _originalGamerHandleValue = string.Copy(gamerHandle);
                _identityProviderValue = string.Copy(identityProvider);

                if (_featureToggle.ShouldEnableAvatar())
                {
                    _originalAvatarName = string.Copy(avatarName);
                    _originalAvatarId = string.Copy(avatarUri);
                }

                return true;
            }
            return false;
        }

        #region SetAccountInfo

        /// <summary>
        /// Virtual wrapper over AccountInfoHelper so a subclass can replace the save call.
        /// </summary>
        public virtual async Task<SetUserInfoResponse> SetAccountInfo(AccountInfo accountInfo)
        {
            return await _accountInfoHelper.SetAccountInfo(accountInfo);
        }

        /// <summary>
        /// The backend returns two independent results: Result covers name, email, identity
        /// provider and user id, and SessionMgrResult covers avatar and gamer handle. Each success
        /// copies only its own fields into AccountInfoCache.AccountData and publishes
        /// UserProfileUpdatedEvent, so a save where both succeed publishes twice.
        /// </summary>
        public async Task<UserInfoResponse> SetUserManagementInfo(
         AccountInfo accountInfo)
        {
            UserInfoResponse userInfoResponse = new UserInfoResponse(false, "");
            OCCAuthProvider authProvider = new OCCAuthProvider();
            SetUserInfoResponse setUserInfoResponse = await SetAccountInfo(accountInfo);
            userInfoResponse.ResponseBody = setUserInfoResponse.ResponseBody;
            userInfoResponse.Result = setUserInfoResponse.Result;
            userInfoResponse.SessionMgrResponseBody = setUserInfoResponse.sessionMgrResponseBody;
            userInfoResponse.SessionMgrResult = setUserInfoResponse.sessionMgrResult;
            CoreUtilitiesLogger.LogInfo($"SetUserManagementInfo - {nameof(AccountPanelEditViewModel)}.cs, HPBPresult:{userInfoResponse.Result}, result:{userInfoResponse.SessionMgrResult}");

            if (userInfoResponse.Result)
            {
                AccountInfoCache.AccountData.FirstName = setUserInfoResponse.AccountData.FirstName;
                AccountInfoCache.AccountData.LastName = setUserInfoResponse.AccountData.LastName;
                AccountInfoCache.AccountData.UserName = setUserInfoResponse.AccountData.UserName;
                AccountInfoCache.AccountData.IdentityProvider = setUserInfoResponse.AccountData.IdentityProvider;
                AccountInfoCache.AccountData.UserId = setUserInfoResponse.AccountData.UserId;

                _eventAggregator.GetEvent<UnifiedLogin.Events.UserProfileUpdatedEvent>().Publish(AccountInfoCache.AccountData);
                authProvider.FirstName = AccountInfoCache.AccountData.FirstName;
            }

            if (userInfoResponse.SessionMgrResult)
            {
                AccountInfoCache.AccountData.AvatarId = setUserInfoResponse.AccountData.AvatarId;
                AccountInfoCache.AccountData.AvatarName = setUserInfoResponse.AccountData.AvatarName;
                AccountInfoCache.AccountData.GamerHandle = setUserInfoResponse.AccountData.GamerHandle;
                AccountInfoCache.AccountData.GamerHandleCount = setUserInfoResponse.AccountData.GamerHandleCount;

                _eventAggregator.GetEvent<UnifiedLogin.Events.UserProfileUpdatedEvent>().Publish(AccountInfoCache.AccountData);
                authProvider.GamerHandle = AccountInfoCache.AccountData.GamerHandle;
            }

            return userInfoResponse;
        }

        public virtual AccountInfo GetAccountInfoFromLocalStorage()
        {
            return _accountInfoHelper.GetAccountInfoFromLocalStorage();
        }

        /// <summary>
        /// Get accountInfo's avatarId from local storage as string.
        /// if no accountInfo is available, return "".
        /// </summary>
        /// <returns>avatarId in accountInfo, or "" if there is none</returns>
        public string GetAvatarId()
        {
            string strRet = "";
            var accountInfo = GetAccountInfoFromLocalStorage();
            if (accountInfo != null)
            {
                strRet = accountInfo.AvatarId;
            }
            return strRet;
        }
        #endregion
        /// <summary>
        /// Runs on the worker thread started by HandleSpinnerAndAccountUpdate, so UI work goes
        /// through the dispatcher. All input fields go out in one AccountInfo; the profile result
        /// and the gamer handle result are then handled separately before deciding whether to leave
        /// the edit view.
        /// </summary>
        public async Task HandleUpdateAccount()
        {
            Core.Common.Events.AccountEmailUpdateInfo accountEmailUpdateInfo = new Core.Common.Events.AccountEmailUpdateInfo()
            {
                DisableMessage = Visibility.Collapsed
            };

            // A collapsed message is published first so any email notice from an earlier save is
            // hidden while this one runs.
            _mediatorEventAggregator.GetEvent<Core.Common.Events.AccountProfileEmailUpdatedMessage>().Publish(accountEmailUpdateInfo);

            // Captured before the call, against the pre-save baseline that the code below may
            // overwrite.
            bool gamerTagHasChanged = !InputText_GamerHandle.Equals(_originalGamerHandleValue);

            // The avatar id sent is the one in local storage, not anything from the form, so
            // saving here does not change the avatar.
            string avatarId = GetAvatarId();

            // Remembered so HandleAccountUpdateError can tell whether the field still shows the
            // handle that was rejected.
            _gamerHandleSentDuringSave = InputText_GamerHandle;

            AccountInfo accountInfo = new AccountInfo(
                "","","",
                    InputText_EmailAddress,
                    InputText_FirstName,
                    InputText_LastName,
                    InputText_GamerHandle,
                    "",
                    avatarId,"", "","","","");
            UserInfoResponse response = await SetUserManagementInfo(accountInfo);
            CoreUtilitiesLogger.LogInfo($"{nameof(HandleUpdateAccount)} - {nameof(AccountPanelEditViewModel)}.cs, GHresult:{response.SessionMgrResult}, hpbpRes:{response.Result}");
            var backEndResult = response.Result;
            // A failed profile result with an empty body counts as userModified; it skips
            // HandleAccountUpdateError below and can still lead back to the panel when the gamer
            // handle part succeeds.
            bool userModified = false == backEndResult && string.IsNullOrEmpty(response.ResponseBody);

            // True only when the handle was changed and the gamer handle part succeeded.
            bool gamerTagPassed = (gamerTagHasChanged && response.SessionMgrResult == true) ? true : false;

            if (backEndResult == true)
            {
                // An email change moves the baseline and posts a visible message; the plain
                // email-updated event is published only when gamertag support is off.
                if (!_originalEmailValue.Equals(InputText_EmailAddress))
                {
                    _originalEmailValue = InputText_EmailAddress;
                    if (!_featureToggle.ShouldEnableGamertag())
                    {
                        _mediatorEventAggregator.GetEvent<Core.Common.Events.AccountProfileEmailUpdated>().Publish(InputText_EmailAddress);
                    }

                    accountEmailUpdateInfo.DisableMessage = Visibility.Visible;

                    dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(response.ResponseBody);

                    bool hasUserName = response.ResponseBody.Contains("userName");

                    // Uses the email-changed text when the body contains "userName" and email
                    // equals user_name, or when email equals userName; otherwise the
                    // username-changed text is shown.
                    accountEmailUpdateInfo.Message = (hasUserName && data.email == data.user_name) || data.email == data.userName ? Properties.Resources.Account_Email_Changed : Properties.Resources.Account_Username_Changed;

                    _mediatorEventAggregator.GetEvent<Core.Common.Events.AccountProfileEmailUpdatedMessage>().Publish(accountEmailUpdateInfo);
                }

                if (!_originalFirstNameValue.Equals(InputText_FirstName))
                {
                    _originalFirstNameValue = InputText_FirstName;
                    _mediatorEventAggregator.GetEvent<Core.Common.Events.ProfileInfoForDisplayUpdated>().Publish();
                }

                // The last name baseline is refreshed on any successful profile result, changed or
                // not.
                _originalLastNameValue = InputText_LastName;
            }

            else if (!userModified)
            {
                HandleAccountUpdateError(response);
            }

            //Handle GamerHandle Properly after API Call

            if (gamerTagHasChanged)
            {
                if (response.SessionMgrResult == true)
                {
                    // The baseline moves to the new handle only after the gamer handle part
                    // succeeds; otherwise the error handler decides what the user sees.
                    _originalGamerHandleValue = InputText_GamerHandle;
                    _mediatorEventAggregator.GetEvent<Core.Common.Events.ProfileInfoForDisplayUpdated>().Publish();
                    LoginManagementAnalytics.GamerTagUpdate().ConfigureAwait(false);
                }

                else
                {
                    HandleAccountUpdateError(response);
                }
            }

            //Return to the main account panel page. 
            if (((backEndResult == true && gamerTagHasChanged == false)) || (backEndResult == true && gamerTagPassed == true) || (userModified && gamerTagPassed == true))
            {
                // The edit view is left in three cases: profile saved with the handle unchanged,
                // profile saved with the new handle accepted, or a userModified profile result
                // with the new handle accepted. Every other combination keeps the user here with
                // the entered values.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    _regionManager.RequestNavigate("AccountManagementDetailsRegion", "AccountPanelView");
                });
                LoginManagementAnalytics.AccountUpdateAnalytics(LoginManagementAnalytics.EventLabelNames.success, "");
            }

            // Hides the spinner at the end through the dispatcher, since this method runs off the
            // UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                ShowSaveSpinner(false);
            });

        }

        /// <summary>
        /// Works out an error code from SessionMgrResponseBody, then marks the gamer handle field
        /// for the three known handle codes, marks the email field for a uniqueness error in
        /// ResponseBody, or shows the generic error modal. HandleUpdateAccount can call it once for
        /// the profile part and once for the gamer handle part of the same response.
        /// </summary>
        private void HandleAccountUpdateError(UserInfoResponse response)
        {
            dynamic sessionMgrResponseBody = null;
            string responseResultString = "";
            bool apiFailed = false;
            string errorMessageSnackBar = "";
            SessionHPBPErrorResponse deserializeResponse;
            string sessionHPBPErrorCode;

            // If API failed we no longer care if email or GT updated we still need to show the prompt otherwise if gamertag passes it should not display.
            try
            {
                // The Spring shape is tried first; a message without "Error code: " falls through
                // to the session error shape below.
                sessionMgrResponseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<SpringErrorResponse>(response.SessionMgrResponseBody);
                if (sessionMgrResponseBody.Message.Contains("Error code: "))
                {
                    CoreUtilitiesLogger.LogInfo("updateUserInfo response parsed as a 'SpringErrorResponse'");

                    //This is a hacky way to grab the ErrorCode
                    //Its based off our contract for hash map values from spring transformation layer.
                    string message = sessionMgrResponseBody.Message;
                    // "Error code: " is 12 characters, so this points just past its last
                    // occurrence and the next five characters are taken. Example: "Invalid handle.
                    // Error code: 10003" gives "10003".
                    int errorCodeIndex = message.LastIndexOf("Error code: ") + 12;
                    int errorCodeLength = 5;
                    responseResultString = message.Substring(errorCodeIndex, errorCodeLength);
                }

                else
                {
                    sessionMgrResponseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<SessionErrorResponse>(response.SessionMgrResponseBody);
                    // The code from ResponseBody is only logged; the switch below uses the session
                    // code alone.
                    deserializeResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SessionHPBPErrorResponse>(response.ResponseBody);
                    if (sessionMgrResponseBody.ErrorCode != null)
                    {
                        CoreUtilitiesLogger.LogInfo("updateUserInfo response parsed as a 'SessionErrorResponse'");
                        responseResultString = sessionMgrResponseBody.ErrorCode;
                    }

                    sessionHPBPErrorCode = deserializeResponse != null && deserializeResponse.Code != null
                        ? deserializeResponse.Code
                        : " ";
                    CoreUtilitiesLogger.LogInfo($"HandleAccountUpdateError - {nameof(AccountPanelEditViewModel)}.cs, result:{responseResultString}, hpbpResult:{sessionHPBPErrorCode}");
                }
            }
            catch (Exception e) //Generally hpbp response
            {
                // When parsing throws before a code is found, responseResultString stays empty,
                // the switch is skipped and the non-gamer-handle branch handles the failure.
                CoreUtilitiesLogger.LogError("There was an issue parsing updateUserInfo response. " + e.Message);
            }

            // Could have failed because of email address or gamertag if both changed 
            if (sessionMgrResponseBody != null && !string.IsNullOrEmpty(responseResultString))
            {
                // Only these three codes count as gamer handle failures; any other code goes to
                // the email and generic-error handling below.
                switch (responseResultString)
                {
                    case "10002":
                        apiFailed = true;
                        errorMessageSnackBar = Properties.Resources.ErrorMessage_Max_Length;
                        LoginManagementAnalytics.AccountInfoUpdate("Gamer handle exceeds the maximum length.");
                        break;
                    case "10001":
                        apiFailed = true;
                        errorMessageSnackBar = Properties.Resources.ErrorMessage_GamerHandle_Not_Allowed;
                        LoginManagementAnalytics.AccountInfoUpdate("Gamer handle is not allowed.");
                        break;
                    case "10003":
                        apiFailed = true;
                        errorMessageSnackBar = Properties.Resources.ErrorMessage_GamerHandle_In_Use + " " + Properties.Resources.ErrorMessage_Try_Another;
                        LoginManagementAnalytics.AccountInfoUpdate("Gamer handle is already in use.");
                        break;
                    default:
                        break;
                }
            }

            if (apiFailed)
            {
                // If the user has typed a different handle since Save, the error is not applied to
                // the new text.
                if (_gamerHandleSentDuringSave.Equals(_inputText_GamerHandle))
                {
                    IsSaveEnabled = false;
                    AccountInfoValidator.Instance.GamerHandlerBackendError = errorMessageSnackBar;

                    // Setting "" and then the old value makes two real changes, so PropertyChanged
                    // fires and the field re-reads the backend error; the hold flag stops the
                    // setter from clearing that error or starting an availability check.
                    string holder = _inputText_GamerHandle;
                    _holdBackendErrorCheck = true;
                    InputText_GamerHandle = "";
                    InputText_GamerHandle = holder;
                    _holdBackendErrorCheck = false;
                }

            }
            else
            {
                string eventInfoMessage = string.Empty;
                // Both spellings of the uniqueness marker are accepted; a match is reported as an
                // email already linked to another account.
                if (response.ResponseBody != null && (response.ResponseBody.Contains("ScimType:uniqueness") || response.ResponseBody.Contains("ScimType: uniqueness")))
                {
                    AccountInfoValidator.Instance.EmailBackendError = Properties.Resources.Account_Error_Email;
                    // Same ""-then-restore sequence as for the gamer handle, under the email hold
                    // flag.
                    string holder = _inputText_EmailAddress;
                    _holdEmailBackendErrorCheck = true;
                    InputText_EmailAddress = "";
                    InputText_EmailAddress = holder;
                    _holdEmailBackendErrorCheck = false;
                    IsSaveEnabled = false;
                    eventInfoMessage = $"Error the email is already linked with an IXVEVO account. Please use another one.";
                }
                else
                {
                    // The modal is shown through the dispatcher because this runs on the save
                    // worker thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        var dialogparams = new DialogParameters();
                        dialogparams.Add("ViewEnum", Modal.Utilities.LoginModalEnum.ErrorModal);
                        _dialogService.ShowDialog("BaseModalView", dialogparams, null);
                    });
                }
                LoginManagementAnalytics.AccountUpdateAnalytics(LoginManagementAnalytics.EventLabelNames.error, eventInfoMessage);
            }
            CoreUtilitiesLogger.LogInfo("Failed to update User Information.");
        }


        /// <summary>
        /// Save needs a change, empty validator messages and no cleared handle where one existed.
        /// isEmailNotChanged is true when the email differs from its baseline and stays true when
        /// email editing is off, which alone makes isAnyFieldChanged true. Example: original handle
        /// "gx" with input "" sets needEmptyGamerHandleError, so Save stays disabled even with
        /// valid names.
        /// </summary>
        private void UpdateIsSaveEnabled()
        {
            string firstNameError = AccountInfoValidator.Instance.CheckFieldsValueIsValid(AccountInfoFields.FirstName, InputText_FirstName);
            string lastNameError = AccountInfoValidator.Instance.CheckFieldsValueIsValid(AccountInfoFields.LastName, InputText_LastName);

            string emailError = string.Empty;
            bool isEmailNotChanged = true;
            if (IsChangeEmailEnabled)
            {
                emailError = AccountInfoValidator.Instance.CheckFieldsValueIsValid(AccountInfoFields.Email, InputText_EmailAddress);
                isEmailNotChanged = _originalEmailValue != InputText_EmailAddress;
            }
            string gamerHandleError = AccountInfoValidator.Instance.CheckFieldsValueIsValid(AccountInfoFields.GamerHandle, InputText_GamerHandle);
            bool isFirstNameChanged = _originalFirstNameValue != InputText_FirstName;
            bool isLastNameChanged = _originalLastNameValue != InputText_LastName;
            bool isGamerHandleChanged = _originalGamerHandleValue != InputText_GamerHandle;

            bool isAnyFieldChanged = isFirstNameChanged || isLastNameChanged || isEmailNotChanged || isGamerHandleChanged;
            // Each validator call returns an error string; an empty string means the value passed.
            bool isAllFieldsValid = firstNameError.Length == 0 && lastNameError.Length == 0 && emailError.Length == 0 && gamerHandleError.Length == 0;
            bool needEmptyGamerHandleError = ((!string.IsNullOrEmpty(_originalGamerHandleValue)) && string.IsNullOrEmpty(InputText_GamerHandle));

            IsSaveEnabled = isAnyFieldChanged && isAllFieldsValid && !needEmptyGamerHandleError;
        }

        /// <summary>
        /// Discards edits: both backend errors are cleared, and with the hold flag set the handle
        /// and email go to "" before being restored, so PropertyChanged fires even when the
        /// restored value equals the current one. It then navigates back to AccountPanelView.
        /// </summary>
        private void HandleCancelCommand()
        {
            //Hide spinner if still running.
            ShowSaveSpinner(false);
            //reset changed fields
            AccountInfoValidator.Instance.GamerHandlerBackendError = "";
            AccountInfoValidator.Instance.EmailBackendError = "";
            _holdBackendErrorCheck = true;
            InputText_GamerHandle = "";
            InputText_EmailAddress = "";

            InputText_EmailAddress = _originalEmailValue;
            InputText_FirstName = _originalFirstNameValue;
            InputText_LastName = _originalLastNameValue;
            InputText_GamerHandle = _originalGamerHandleValue;
            _holdBackendErrorCheck = false;
            IsSuggestionEnable = false;
            _regionManager.RequestNavigate("AccountManagementDetailsRegion", "AccountPanelView");
        }

        /// <summary>
        /// Being async void, Prism does not wait for it, and the fields fill in after the awaited
        /// metadata fetch. That fetch runs only when the metadata list is empty and uses
        /// ClientConfig, which this class assigns in SendGamerHandleValidation and
        /// LegacyGetUserManagementInfo.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (_featureToggle.ShouldEnableAvatar())
            {
                //pull down avatar metadata
                if (Core.Utilities.AvatarImageMetadataList.Instance.AvatarImageMetadatas == null ||
                        Core.Utilities.AvatarImageMetadataList.Instance.AvatarImageMetadatas.Count == 0)
                {
                    await Task.Run(() => ClientConfig.GetAvatarImageMetadata());
                }
            }

            // On success the inputs are filled from the baselines with the hold flag set, so
            // loading neither clears errors nor starts an availability check.
            if (GetUserManagementInfo())
            {
                _holdBackendErrorCheck = true;
                InputText_EmailAddress = _originalEmailValue;
                InputText_FirstName = _originalFirstNameValue;
                InputText_LastName = _originalLastNameValue;
                InputText_GamerHandle = _originalGamerHandleValue;
                _holdBackendErrorCheck = false;

                if (_featureToggle.ShouldEnableAvatar())
                {
                    OriginalAvatarName = _originalAvatarName;
                    OriginalAvatarId = _originalAvatarId;
                    SetAvatarImage();
                }


                // Email editing is enabled only for the "welvavel" identity provider. Every other
                // provider, including the "" default, keeps the email read-only.
                if (_identityProviderValue == "welvavel")
                {
                    IsChangeEmailEnabled = true;
                }
                else
                {
                    IsChangeEmailEnabled = false;
                }
            }
            else
            {
                CoreUtilitiesLogger.LogError("Failed to Fetch User Information");
                var parameters = new DialogParameters();
                parameters.Add("ViewEnum", Modal.Utilities.LoginModalEnum.ErrorModal);
                _dialogService.ShowDialog("BaseModalView", parameters, null);
            }

            // Runs on both outcomes: baselines are reset to what the inputs now hold, and Save is
            // disabled after the setters above have recomputed it. On a failed load the current
            // inputs become the baseline.
            IsSaveEnabled = false;
            _originalEmailValue = InputText_EmailAddress;
            _originalFirstNameValue = InputText_FirstName;
            _originalLastNameValue = InputText_LastName;
            _originalGamerHandleValue = InputText_GamerHandle;
            ShowSaveSpinner(false);
        }

        /// <summary>
        /// With a name, it asks FileUtils.ResourceExists about "images/avatar/&lt;name&gt;" in
        /// IXVEVO.UnifiedLogin, then loads the bitmap from the path under AvatarBasePath on the UI
        /// thread; a failed check only logs and keeps the previous image. An empty name shows the
        /// AvatarDefaultImageSmallUri resource and resets AvatarAutoIDName. Exceptions are logged,
        /// not rethrown.
        /// </summary>
        private void SetAvatarImage()
        {
            string avatarImagePath;
            try
            {
                if (!string.IsNullOrEmpty(OriginalAvatarName))
                {
                    avatarImagePath = System.IO.Path.Combine(_store.AvatarBasePath, OriginalAvatarName);

                    var aboutThisApp = new FileUtils();
                    if (aboutThisApp.ResourceExists("images/avatar/" + OriginalAvatarName, "IXVEVO.UnifiedLogin"))
                    {
                        this.LogInfo($"AccountPanelEditViewModel - {nameof(SetAvatarImage)}: Avatar image path found: {avatarImagePath}");

                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            AvatarImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(avatarImagePath));
                            AvatarAutoIDName = OriginalAvatarName;
                        });
                    }
                    else
                    {
                        this.LogInfo($"AccountPanelEditViewModel - {nameof(SetAvatarImage)}: Avatar image path NOT found: {avatarImagePath}");
                    }
                }
                else
                {
                    this.LogInfo($"AccountPanelEditViewModel - {nameof(SetAvatarImage)}: Avatar image NOT found: {OriginalAvatarName}");
                    var uri = new System.Windows.Media.Imaging.BitmapImage(new Uri(System.Windows.Application.Current.FindResource("AvatarDefaultImageSmallUri").ToString()));
                    AvatarImageSource = uri;
                    AvatarAutoIDName = AVATAR_DEFAULT_IMAGE_NAME;
                }
            }
            catch (System.IO.IOException e)
            {
                this.LogError($"AccountPanelEditViewModel - {nameof(SetAvatarImage)}: Error setting avatar image, IO Error: {e}");
            }
            catch (Exception e)
            {
                this.LogError($"AccountPanelEditViewModel - {nameof(SetAvatarImage)}: Error setting avatar image: {e}");
            }
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for each navigation to the view, so
        /// subscriptions and baselines carry over between visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Resets the view on leaving: errors cleared, fields restored from the baselines the same
        /// way HandleCancelCommand does, Save disabled and the spinner hidden, but without
        /// navigating.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            AccountInfoValidator.Instance.GamerHandlerBackendError = "";
            AccountInfoValidator.Instance.EmailBackendError = "";
            _holdBackendErrorCheck = true;
            InputText_GamerHandle = "";
            InputText_EmailAddress = "";
            IsSaveEnabled = false;
            InputText_EmailAddress = _originalEmailValue;
            InputText_FirstName = _originalFirstNameValue;
            InputText_LastName = _originalLastNameValue;
            InputText_GamerHandle = _originalGamerHandleValue;
            _holdBackendErrorCheck = false;
            ShowSaveSpinner(false);
        }
    }

}
