/*
 * View model for a gamer-handle text box. Each edit clears the backend error and starts a
 * timestamped availability check on a pool thread. The result comes back through the event
 * aggregator, and only the reply to the latest check shows an "in use" error and three
 * suggestions. A save starts when InitiateOnboardingGamerHandleSave is published: the handler
 * unsubscribes for the duration of the request and resubscribes on failure. A failed save's
 * response body is parsed into an error code, which picks either an inline field error or a
 * generic modal, and unloading drops both subscriptions.
 */
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class GamerHandleFieldViewModel : BindableBase
    {
        private IEventAggregator _eventAggregator;
        private IDialogService _dialogService;
        private WELVAVELClientConfig _clientConfig;
        /// <summary>
        /// Static, so one store is shared by every instance; it supplies the server stack for the
        /// client and the app descriptor for analytics.
        /// </summary>
        private static readonly CommonStore _store = new CommonStore();
        private string _inputText_GamerHandle;
        /// <summary>
        /// Time of the newest validation request; CheckValidationReturn compares each reply's
        /// TimeCalled with it so replies to earlier keystrokes are ignored.
        /// </summary>
        internal DateTime? lastValidationRequestSent = null;
        /// <summary>
        /// While true, setting InputText_GamerHandle neither clears the backend error nor sends a
        /// new validation request; it still raises PropertyChanged and recomputes the save state.
        /// </summary>
        internal bool holdBackendErrorCheck = false;
        /// <summary>
        /// Last computed save state, kept so UpdateIsSaveEnabled publishes only when the state
        /// changes.
        /// </summary>
        internal bool IsSaveEnabled
        {
            get;
            set;
        }
        public string TextBoxTitle_Required { get; }
        public string TextBoxTitle_GamerHandle { get; }
        public string Placeholder_GamerHandle { get; }
        public string GamerHandle_Suggestion_Avaliable { get; }
        /// <summary>
        /// Text captured when a save starts; SetErrorMessageInUI shows an inline error only if the
        /// field still holds this text.
        /// </summary>
        internal string GamerHandleSentDuringSave
        {
            get;
            set;
        }
        /// <summary>
        /// The setter runs its side effects even when the value is unchanged, because SetProperty's
        /// return value is not checked, so re-setting the same text sends another validation
        /// request.
        /// </summary>
        public virtual string InputText_GamerHandle
        {
            get { return _inputText_GamerHandle; }
            set
            {
                SetProperty(ref _inputText_GamerHandle, value);
                if (!holdBackendErrorCheck)
                {
                    UnifiedAccountInfoValidator.Instance.GamerHandlerBackendError = "";
                    HandleCallGamerHandlerValidation();
                }
                UpdateIsSaveEnabled();
            }
        }
        private bool _isSuggestionEnable;
        public bool IsSuggestionEnable
        {
            get { return _isSuggestionEnable; }
            set { SetProperty(ref _isSuggestionEnable, value); }
        }
        private string _gamerHandleSuggestion0;
        public string GamerHandleSuggestion0
        {
            get { return _gamerHandleSuggestion0; }
            set { SetProperty(ref _gamerHandleSuggestion0, value); }
        }
        private string _gamerHandleSuggestion1;
        public string GamerHandleSuggestion1
        {
            get { return _gamerHandleSuggestion1; }
            set { SetProperty(ref _gamerHandleSuggestion1, value); }
        }
        private string _gamerHandleSuggestion2;
        public string GamerHandleSuggestion2
        {
            get { return _gamerHandleSuggestion2; }
            set { SetProperty(ref _gamerHandleSuggestion2, value); }
        }

        private string _GTBackendErrorText;
        public string GTBackendErrorText
        {
            get { return _GTBackendErrorText; }
            set { SetProperty(ref _GTBackendErrorText, value); }
        }
        /// <summary>
        /// A new command is built on every read; its parameter must expose a readable string
        /// property named Text, which is fetched by reflection.
        /// </summary>
        public DelegateCommand<object> FillingSelectedSuggestion
        {
            get => new DelegateCommand<object>(HandleFillingSelectedSuggestion);
        }
        public DelegateCommand GamerHandleUnloaded
        {
            get => new DelegateCommand(GamerHandleUnloadHandler);
        }
        public AnalyticsBridge AnalyticsBridgeWrapper { get; set; } = new AnalyticsBridge();
        /// <summary>
        /// Each Unsubscribe before Subscribe removes any existing registration of the same handler
        /// on this instance, so one publish calls it at most once.
        /// </summary>
        internal GamerHandleFieldViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            IsSaveEnabled = false;
            TextBoxTitle_GamerHandle = Resources.Account_Title_GamerHandle.ToUpper();
            TextBoxTitle_Required = Resources.Text_Required.ToUpper();
            InputText_GamerHandle = "";
            Placeholder_GamerHandle = Resources.Account_Placeholder_GamerHandle;
            GamerHandle_Suggestion_Avaliable = Resources.GamerHandle_Suggestion_Avaliable;
            _clientConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en", false);
            // Initial suggestion texts, replaced by CheckValidationReturn when a matching reply
            // arrives.
            GamerHandleSuggestion0 = "suggestion0";
            GamerHandleSuggestion1 = "suggestion1";
            GamerHandleSuggestion2 = "suggestion2";
            _eventAggregator.GetEvent<UnifiedGamerHandleSuggestionsReturned>().Unsubscribe(CheckValidationReturn);
            _eventAggregator.GetEvent<UnifiedGamerHandleSuggestionsReturned>().Subscribe(CheckValidationReturn);
            _eventAggregator.GetEvent<InitiateOnboardingGamerHandleSave>().Unsubscribe(SyncHandleUpdateAccount);
            _eventAggregator.GetEvent<InitiateOnboardingGamerHandleSave>().Subscribe(SyncHandleUpdateAccount);
        }
        /// <summary>
        /// Example: typing "ab" then "abc" sends requests at t1 and t2 and leaves
        /// lastValidationRequestSent at t2, so a reply tagged t1 is dropped. The reply must carry
        /// at least three suggestions.
        /// </summary>
        private void CheckValidationReturn(GamerHandlerSuggestionsResponse validationObject)
        {
            if (validationObject.TimeCalled == lastValidationRequestSent)
            {
                UnifiedAccountInfoValidator.Instance.GamerHandlerBackendError = Resources.ErrorMessage_GamerHandle_In_Use + " " + Resources.ErrorMessage_Try_Another;
                holdBackendErrorCheck = true;
                // Clearing and restoring the text with the hold flag set raises change
                // notifications with the new backend error in place, without clearing it or
                // sending another request. Each set also recomputes save state, so a false then
                // true toggle may be published.
                var inputSnapshot = InputText_GamerHandle;
                InputText_GamerHandle = "";
                InputText_GamerHandle = inputSnapshot;
                holdBackendErrorCheck = false;
                IsSuggestionEnable = true;
                GamerHandleSuggestion0 = validationObject.Suggestions[0];
                GamerHandleSuggestion1 = validationObject.Suggestions[1];
                GamerHandleSuggestion2 = validationObject.Suggestions[2];
            }
        }
        /// <summary>
        /// This is async void and runs on a pool thread. An exception from the service call is
        /// caught and logged below.
        /// </summary>
        private async void SendGamerHandleValidation(DateTime timeCalled)
        {
            // Declared dynamic so each branch can read AutoSuggestion or Message according to the
            // runtime type returned.
            dynamic response = null;
            try
            {
                if (_clientConfig != null)
                {
                    // The text is read again here and again in the checks below, so it can differ
                    // from the text present when the request was started.
                    response = await _clientConfig.GamerHandleValidation(true, true, false, InputText_GamerHandle);
                }
                if (response != null && (response is GamerHandleErrorResponse && response.AutoSuggestion != null))
                {
                    var responseSpringError = response;
                    string concatenatedSuggestions = responseSpringError.AutoSuggestion[0];
                    // Publishes only if the first suggestion starts with the field's current text
                    // or has exactly the validator's maximum length; indexes 1 and 2 are read, so
                    // fewer than three entries throws into the catch.
                    if (concatenatedSuggestions.StartsWith(InputText_GamerHandle) || concatenatedSuggestions.Length == UnifiedAccountInfoValidator.Instance.gamerHandlelengthValidMaxLength)
                    {
                        _eventAggregator.GetEvent<UnifiedGamerHandleSuggestionsReturned>().Publish(new GamerHandlerSuggestionsResponse(concatenatedSuggestions, responseSpringError.AutoSuggestion[1], responseSpringError.AutoSuggestion[2], timeCalled));
                    }
                }
                else if (response != null && (response is SpringErrorResponse && response.Message.Contains("Error code: 10003")))
                {
                    // The list is cut from between the last "[" and the last "]", quotes are
                    // removed and it is split on commas. Example: `Error code: 10003
                    // ["ab1","ab2","ab3"]` becomes `ab1,ab2,ab3` and then three entries. Without
                    // the brackets, or with fewer than three entries, the code throws into the
                    // catch.
                    int msgContainsErrorCode = response.Message.LastIndexOf("[") + 1;
                    int errorCodeLength = response.Message.LastIndexOf("]") - msgContainsErrorCode;
                    string concatenatedSuggestion = response.Message.Substring(msgContainsErrorCode, errorCodeLength).Replace("\"", "");
                    List<string> Suggestions = new List<string>(concatenatedSuggestion.Split(','));
                    if (Suggestions[0].StartsWith(InputText_GamerHandle) || Suggestions[0].Length == UnifiedAccountInfoValidator.Instance.gamerHandlelengthValidMaxLength)
                    {
                        _eventAggregator.GetEvent<UnifiedGamerHandleSuggestionsReturned>().Publish(new GamerHandlerSuggestionsResponse(Suggestions[0], Suggestions[1], Suggestions[2], timeCalled));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Error in parsing the validateGamerHandle response. " + e.Message);
            }
        }
        internal void HandleCallGamerHandlerValidation()
        {
            // The timestamp is stored before the task starts, so a reply can never arrive before
            // its tag is current.
            DateTime curTime = DateTime.Now;
            lastValidationRequestSent = curTime;
            IsSuggestionEnable = false;
            // The async void send is started without being awaited; this method returns at once
            // and any reply arrives later through the event.
            Task.Run(() =>
            {
                SendGamerHandleValidation(curTime);
            }); //<< we want to run the send as a task
        }
        private void HandleFillingSelectedSuggestion(object GHsuggestion)
        {
            // Setting the text below clears the error again and sends a new validation request for
            // the chosen suggestion, because the hold flag is not set here.
            UnifiedAccountInfoValidator.Instance.GamerHandlerBackendError = "";
            PropertyInfo prop = GHsuggestion.GetType().GetProperty("Text");
            InputText_GamerHandle = (string)prop.GetValue(GHsuggestion, null);
            IsSuggestionEnable = false;
        }
        /// <summary>
        /// Handles InitiateOnboardingGamerHandleSave. With a network connection, the save runs
        /// fire-and-forget on a pool thread, and an empty handle saves nothing and publishes no
        /// GamerHandleFieldSaved; without one, only the unavailable-network modal is shown.
        /// </summary>
        public void SyncHandleUpdateAccount()
        {
            if (Networking.IsInternetAvailable)
            {
                _ = Task.Run(async () =>
                {
                    Log.Info("SyncHandleUpdateAccount : GamerHandle : " + InputText_GamerHandle);
                    if (!string.IsNullOrEmpty(InputText_GamerHandle))
                    {
                        try
                        {
                            await HandleUpdateAccount();
                        }
                        catch (Exception e)
                        {
                            Log.Error("SyncHandleUpdateAccount: Failed to update gamer handle. " + e.Message);
                            // HandleUpdateAccount unsubscribes first, and the error path may
                            // already have resubscribed, so the pair restores exactly one
                            // subscription before a failed result and the generic error modal are
                            // reported.
                            _eventAggregator.GetEvent<InitiateOnboardingGamerHandleSave>().Unsubscribe(SyncHandleUpdateAccount);
                            _eventAggregator.GetEvent<InitiateOnboardingGamerHandleSave>().Subscribe(SyncHandleUpdateAccount);
                            _eventAggregator.GetEvent<GamerHandleFieldSaved>().Publish(false);
                            SetErrorMessageInUI(false, "");
                        }
                    }
                });
            }
            else
            {
                var param = new DialogParameters();
                param.Add("ErrorMessage", Resources.Network_Unavailable);
                param.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                _dialogService.ShowDialog("BaseModal", param, null);
            }
        }
        /// <summary>
        /// Virtual, and HandleUpdateAccount goes through it rather than the client, so an override
        /// replaces the network call.
        /// </summary>
        internal virtual async Task<SetUserInfoResponse> SetUserGamerHandle(string gamerHandle)
        {
            var result = await _clientConfig.SetUserGamerHandle(gamerHandle);
            return result;
        }
        public async Task HandleUpdateAccount()
        {
            // Unsubscribing before the request stops further save events from starting a second
            // update. On success the handler stays unsubscribed; failure paths resubscribe it.
            _eventAggregator.GetEvent<InitiateOnboardingGamerHandleSave>().Unsubscribe(SyncHandleUpdateAccount);
            GamerHandleSentDuringSave = InputText_GamerHandle;
            var updateRes = await SetUserGamerHandle(InputText_GamerHandle);
            if (updateRes.sessionMgrResult)
            {
                // The analytics calls are not awaited. The flag passed is whether the store's
                // descriptor equals the OMEN descriptor.
                _ = AnalyticsBridgeWrapper.GamerTagUpdateWrapper(_store.Descriptor == ConstantsUnifiedLogin.AppDescriptor.OMEN).ConfigureAwait(false);
                _ = AnalyticsBridgeWrapper.AccountUpdateAnalyticsWrapper(AnalyticsLibraryEnums.EventLabelNames.success).ConfigureAwait(false);
                _eventAggregator.GetEvent<UserProfileUpdatedEvent>().Publish(updateRes.AccountData);
                _eventAggregator.GetEvent<GamerHandleFieldSaved>().Publish(true);
            }
            else
            {
                HandleAccountUpdateError(updateRes);
            }
        }
        /// <summary>
        /// Resubscribes and reports failure first, then parses the body. If parsing throws,
        /// parsedErrorCode stays empty and the generic modal is shown. Codes 10001 to 10003 become
        /// an inline field error instead.
        /// </summary>
        internal virtual void HandleAccountUpdateError(SetUserInfoResponse response)
        {
            _eventAggregator.GetEvent<InitiateOnboardingGamerHandleSave>().Subscribe(SyncHandleUpdateAccount);
            _eventAggregator.GetEvent<GamerHandleFieldSaved>().Publish(false);
            var isGamerHandleDisplayError = false;
            string gamerHandleErrorMessage = "";
            dynamic errorResponse = null;
            string parsedErrorCode = "";
            try
            {
                errorResponse = JsonConvert.DeserializeObject<SpringErrorResponse>(response.sessionMgrResponseBody);
                errorResponse = HandleSessionMgrErrorResponse(response, errorResponse, ref parsedErrorCode);
            }
            catch (Exception e)
            {
                Log.Error("There was an issue parsing updateUserInfo response. " + e.Message);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"Exception while parsing updateUserInfo response: {e}");
            }
            isGamerHandleDisplayError = HandleErrorMessageBasedOnErrorCode(parsedErrorCode, isGamerHandleDisplayError, errorResponse, ref gamerHandleErrorMessage);
            SetErrorMessageInUI(isGamerHandleDisplayError, gamerHandleErrorMessage);
            Log.Error("HandleAccountUpdateError: Failed to update user information.");
        }
        internal void SetErrorMessageInUI(bool isGamerHandleDisplayError, string gamerHandleErrorMessage)
        {
            // Invoke runs the block on the UI thread and blocks the calling pool thread until it
            // finishes.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (isGamerHandleDisplayError)
                {
                    // If the user edited the field after saving, the inline error is discarded
                    // rather than attached to different text.
                    if (GamerHandleSentDuringSave.Equals(this.InputText_GamerHandle))
                    {
                        UnifiedAccountInfoValidator.Instance.GamerHandlerBackendError = gamerHandleErrorMessage;
                        holdBackendErrorCheck = true;
                        var inputSnapshot = InputText_GamerHandle;
                        InputText_GamerHandle = "";
                        InputText_GamerHandle = inputSnapshot;
                        holdBackendErrorCheck = false;
                    }
                }
                else
                {
                    // Shown for unknown codes, unparsable bodies and exceptions during the save.
                    var param = new DialogParameters();
                    param.Add("ViewEnum", CommonModalViewEnum.ErrorModal);
                    _dialogService.ShowDialog("BaseModal", param, null);
                    _ = AnalyticsBridgeWrapper.AccountUpdateAnalyticsWrapper(AnalyticsLibraryEnums.EventLabelNames.error).ConfigureAwait(false);
                }
            });
        }
        /// <summary>
        /// Returns the incoming flag and message unchanged for an empty or unrecognised code. Each
        /// known code sets a message and sends errorResponse.Message to analytics; 10003 uses the
        /// same message as the suggestion path.
        /// </summary>
        internal bool HandleErrorMessageBasedOnErrorCode(string parsedErrorCode, bool isGamerHandleDisplayError, dynamic errorResponse, ref string gamerHandleErrorMessage)
        {
            if (!string.IsNullOrEmpty(parsedErrorCode))
            {
                switch (parsedErrorCode)
                {
                    case "10002":
                        isGamerHandleDisplayError = true;
                        gamerHandleErrorMessage = Resources.ErrorMessage_Max_Length;
                        _ = AnalyticsBridgeWrapper.SetAccountInfoUpdateWrapper(errorResponse.Message).ConfigureAwait(false);
                        break;
                    case "10001":
                        isGamerHandleDisplayError = true;
                        gamerHandleErrorMessage = Resources.ErrorMessage_GamerHandle_Not_Allowed;
                        _ = AnalyticsBridgeWrapper.SetAccountInfoUpdateWrapper(errorResponse.Message).ConfigureAwait(false);
                        break;
                    case "10003":
                        isGamerHandleDisplayError = true;
                        gamerHandleErrorMessage = Resources.ErrorMessage_GamerHandle_In_Use + " " + Resources.ErrorMessage_Try_Another;
                        _ = AnalyticsBridgeWrapper.SetAccountInfoUpdateWrapper(errorResponse.Message).ConfigureAwait(false);
                        break;
                }
            }
            return isGamerHandleDisplayError;
        }
        /// <summary>
        /// Returns whichever object was deserialized last, so the caller can read its Message. A
        /// null first result leaves the code empty.
        /// </summary>
        internal dynamic HandleSessionMgrErrorResponse(SetUserInfoResponse response, dynamic errorResponse, ref string parsedErrorCode)
        {
            if (errorResponse != null)
            {
                if (errorResponse.Message != null && errorResponse.Message.Contains("Error code: "))
                {
                    Log.Info("updateUserInfo response parsed as a 'SpringErrorResponse'");
                    // 12 is the length of "Error code: ". Example: "Name rejected. Error code:
                    // 10002" gives index 15 and Substring(27, 5), which is "10002". Fewer than
                    // five characters after the marker throws, and the caller catches it.
                    int msgContainsErrorCode = errorResponse.Message.LastIndexOf("Error code: ");
                    parsedErrorCode = errorResponse.Message.Substring(msgContainsErrorCode + 12, 5);
                }
                else
                {
                    // Any other body is parsed again as a session error, and its ErrorCode is used
                    // when present.
                    errorResponse = JsonConvert.DeserializeObject<SessionErrorResponse>(response.sessionMgrResponseBody);
                    if (errorResponse != null && errorResponse.ErrorCode != null)
                    {
                        Log.Info("updateUserInfo response parsed as a 'SessionErrorResponse'");
                        parsedErrorCode = errorResponse.ErrorCode;
                    }
                }
            }
            return errorResponse;
        }
        internal void UpdateIsSaveEnabled()
        {
            // Enabled only when the validator returns an empty message and the text is not empty.
            // Example: "" then "abc" publishes true once; "abcd", also valid, publishes nothing.
            var isSaveEnabled = UnifiedAccountInfoValidator.Instance.CheckFieldsValueIsValid(UnifiedAccountInfoFields.GamerHandle, InputText_GamerHandle).Length == 0
                && InputText_GamerHandle.Length > 0;
            if (isSaveEnabled != IsSaveEnabled)
            {
                _eventAggregator.GetEvent<ToggleOnboardingGamerHandleSaveStatus>().Publish(isSaveEnabled);
            }
            IsSaveEnabled = isSaveEnabled;
        }
        private void GamerHandleUnloadHandler()
        {
            // After unload this instance no longer reacts to suggestion replies or save requests.
            _eventAggregator.GetEvent<UnifiedGamerHandleSuggestionsReturned>().Unsubscribe(CheckValidationReturn);
            _eventAggregator.GetEvent<InitiateOnboardingGamerHandleSave>().Unsubscribe(SyncHandleUpdateAccount);
        }
    }
}
