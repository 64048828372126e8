/*
 * Drives an onboarding dialog that collects a gamer handle, a date of birth, or both, and closes
 * it once the visible fields are saved. OnDialogOpened picks a layout from boolean dialog
 * parameters. The field visibilities it sets decide which readiness flags gate SaveEnabled and
 * which saves must finish before closing. Save shows a spinner, subscribes one-shot reply handlers
 * for the visible fields and publishes the events that start those saves; the replies set GHSaved
 * or DOBSaved, whose setters call HandleSavedData. Closing goes through the
 * CloseOnboardingModalUnified event, which this instance also handles, followed by
 * UnifiedOnboardingModalClosedWithSave.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.Properties;


namespace IXVEVO.UnifiedLogin.ViewModels
{
    internal class OnboardingDialogViewModel : DialogAwareBindableBase
    {
        /// <summary>
        /// Raised by CloseModalAction with ButtonResult.None and empty parameters; the dialog host
        /// listens to it to close the window.
        /// </summary>
        public override event Action<IDialogResult> RequestClose;

        /// <summary>
        /// The initial size matches the combined date-of-birth and gamer-handle layout, but
        /// OnDialogOpened overwrites both dimensions for every layout.
        /// </summary>
        private int _windowWidth = 402;
        private int _windowHeight = 487;
        private Visibility _sideImageVisibility = Visibility.Collapsed;
        private Visibility _titleVisibility = Visibility.Collapsed;
        private IEventAggregator _eventAggregator;
        private IDialogService _dialogService;
        private string _onboardingDesc;
        private string _onboardingTitle;
        /// <summary>
        /// _saveEnabled is the combined value bound to the save button; _GHsaveEnabled and
        /// _DOBsaveEnabled hold per-field readiness from the Toggle events and are combined by
        /// their property setters.
        /// </summary>
        private bool _saveEnabled;
        private bool _GHsaveEnabled;
        private bool _DOBsaveEnabled;
        /// <summary>
        /// Completion flags for the current session's two saves; OnDialogOpened resets both to
        /// false, and their setters re-check whether the dialog can close.
        /// </summary>
        private bool _GHSaved;
        private bool _DOBSaved;
        /// <summary>
        /// The spinner starts Hidden while _saveButtonVisibility defaults to Visible (the enum's
        /// zero value), so the button shows until a save begins.
        /// </summary>
        private Visibility _saveLoadingSpinnerVisibility = Visibility.Hidden;
        private Visibility _saveButtonVisibility;
        /// <summary>
        /// The gamer handle fields also default to Visible while the date of birth drop-down starts
        /// Collapsed; every layout in OnDialogOpened sets both explicitly.
        /// </summary>
        private Visibility _gamerHandleFieldsVisablity;
        private Visibility _dateOfBirthDropDownVisablity = Visibility.Collapsed;
        private Thickness _borderThickness = new Thickness(1);
        private System.Windows.Media.SolidColorBrush _backgroundOverlayColor = new System.Windows.Media.SolidColorBrush(Colors.Transparent);
        private AnalyticsBridge _analyticsBridge = new AnalyticsBridge();
        /// <summary>
        /// Static, so one store is shared by every instance of this view model; here it is only
        /// read, for the analytics check on cancel.
        /// </summary>
        private static CommonStore _store = new CommonStore();

        public OnboardingDialogViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            // Save starts disabled until the field views report readiness through the Toggle
            // events.
            SaveEnabled = false;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;

            CloseModal = new DelegateCommand(HandleCloseModalButton);
            SaveGamerHandle = new DelegateCommand(HandleSaveButton);

            OnboardingDesc = Properties.Resources.SpectateGamerHandleDescText;
            DateOfBirthLabel = Properties.Resources.ObardingDateOfBirthText;
            GamerHandlerLabel = Properties.Resources.Account_Title_GamerHandle;
            RequiredText = Properties.Resources.Text_Required;
            OnboardingTitle = Properties.Resources.FriendsOnboardingTitle.ToUpper();
            AvatarLabel = Properties.Resources.AvatarChooseTitle + " " + Properties.Resources.Text_Optional;
            SaveText = Properties.Resources.Text_Save.ToUpper();
            // The two save-reply events are only unsubscribed here; HandleSaveButton subscribes
            // them per save, so replies are handled only after a save press.
            _eventAggregator.GetEvent<GamerHandleFieldSaved>().Unsubscribe(HandleGamerHandleSaved);
            _eventAggregator.GetEvent<DateOfBirthFieldSaved>().Unsubscribe(HandleDateOfBirthSaved);
            // Each subscribe is preceded by an unsubscribe of the same handler, leaving one
            // registration per handler. PublisherThread runs the handlers synchronously inside the
            // publisher's Publish call.
            _eventAggregator.GetEvent<CloseOnboardingModalUnified>().Unsubscribe(CloseModalAction);
            _eventAggregator.GetEvent<CloseOnboardingModalUnified>().Subscribe(CloseModalAction, ThreadOption.PublisherThread);
            _eventAggregator.GetEvent<ToggleOnboardingGamerHandleSaveStatus>().Unsubscribe(ToggleSaveGH);
            _eventAggregator.GetEvent<ToggleOnboardingGamerHandleSaveStatus>().Subscribe(ToggleSaveGH, ThreadOption.PublisherThread);
            _eventAggregator.GetEvent<ToggleOnboardingDOBSaveStatus>().Unsubscribe(ToggleSaveDOB);
            _eventAggregator.GetEvent<ToggleOnboardingDOBSaveStatus>().Subscribe(ToggleSaveDOB, ThreadOption.PublisherThread);
            _eventAggregator.GetEvent<ToggleOnbardingSpinnerOff>().Unsubscribe(HideSpinnerHandler);
            _eventAggregator.GetEvent<ToggleOnbardingSpinnerOff>().Subscribe(HideSpinnerHandler, ThreadOption.PublisherThread);
        }

        #region Getters and Setters

        public SolidColorBrush BackgroundOverlayColor
        {
            get { return _backgroundOverlayColor; }
            set
            {
                SetProperty(ref _backgroundOverlayColor, value);
            }
        }

        public Visibility GamerHandleFieldsVisablity
        {
            get { return _gamerHandleFieldsVisablity; }
            set
            {
                SetProperty(ref _gamerHandleFieldsVisablity, value);
            }
        }
        public Visibility DateOfBirthDropDownVisablity
        {
            get { return _dateOfBirthDropDownVisablity; }
            set
            {
                SetProperty(ref _dateOfBirthDropDownVisablity, value);
            }
        }

        public Visibility TitleVisibility
        {
            get { return _titleVisibility; }
            set
            {
                SetProperty(ref _titleVisibility, value);
            }
        }

        public Visibility SideImageVisibility
        {
            get { return _sideImageVisibility; }
            set
            {
                SetProperty(ref _sideImageVisibility, value);
            }
        }

        public Thickness BorderThickness
        {
            get { return _borderThickness; }
            set
            {
                SetProperty(ref _borderThickness, value);
            }
        }

        public int WindowHeight
        {
            get { return _windowHeight; }
            set
            {
                SetProperty(ref _windowHeight, value);
            }
        }

        public int WindowWidth
        {
            get { return _windowWidth; }
            set
            {
                SetProperty(ref _windowWidth, value);
            }
        }

        public string OnboardingTitle
        {
            get { return _onboardingTitle; }
            set
            {
                SetProperty(ref _onboardingTitle, value);
            }
        }

        public string OnboardingDesc
        {
            get { return _onboardingDesc; }
            set
            {
                SetProperty(ref _onboardingDesc, value);
            }
        }

        /// <summary>
        /// Setting either saved flag re-runs HandleSavedData, so the dialog closes from whichever
        /// reply arrives last. Setting false, as OnDialogOpened does, satisfies no branch there and
        /// publishes nothing.
        /// </summary>
        public bool DOBSaved
        {
            get { return _DOBSaved; }
            set
            {
                SetProperty(ref _DOBSaved, value);
                HandleSavedData();
            }
        }

        public bool GHSaved
        {
            get { return _GHSaved; }
            set
            {
                SetProperty(ref _GHSaved, value);
                HandleSavedData();
            }
        }

        public bool SaveEnabled
        {
            get { return _saveEnabled; }
            set
            {
                SetProperty(ref _saveEnabled, value);
            }
        }

        /// <summary>
        /// Combines readiness into SaveEnabled, requiring both flags only when the gamer handle
        /// fields are also visible. In the date-only layout, DOBsaveEnabled = true gives
        /// SaveEnabled = true whatever _GHsaveEnabled is. In the combined layout with
        /// _GHsaveEnabled still false, it gives false.
        /// </summary>
        public bool DOBsaveEnabled
        {
            get { return _DOBsaveEnabled; }
            set
            {
                SetProperty(ref _DOBsaveEnabled, value);
                if (GamerHandleFieldsVisablity == Visibility.Visible)
                {
                    SaveEnabled = _GHsaveEnabled && _DOBsaveEnabled;
                }
                else
                {
                    SaveEnabled = _DOBsaveEnabled;
                }
            }
        }

        /// <summary>
        /// Mirror of DOBsaveEnabled keyed on the drop-down's visibility; in a gamer-handle-only
        /// layout SaveEnabled follows this flag alone because the date-of-birth flag is not
        /// required there.
        /// </summary>
        public bool GHsaveEnabled
        {
            get { return _GHsaveEnabled; }
            set
            {
                SetProperty(ref _GHsaveEnabled, value);
                if (DateOfBirthDropDownVisablity == Visibility.Visible)
                {
                    SaveEnabled = _GHsaveEnabled && _DOBsaveEnabled;
                }
                else
                {
                    SaveEnabled = _GHsaveEnabled;
                }
            }
        }

        public Visibility SaveButtonVisibility
        {
            get { return _saveButtonVisibility; }
            set
            {
                SetProperty(ref _saveButtonVisibility, value);
            }
        }

        public Visibility SaveLoadingSpinnerVisibility
        {
            get { return _saveLoadingSpinnerVisibility; }
            set
            {
                SetProperty(ref _saveLoadingSpinnerVisibility, value);
            }
        }

        /// <summary>
        /// The setter replaces the bridge used for view tracking and cancel analytics without
        /// raising PropertyChanged.
        /// </summary>
        public AnalyticsBridge AnalyticsBridgeWrapper
        {
            get
            {
                return _analyticsBridge;
            }
            set
            {
                _analyticsBridge = value;
            }
        }

        /// <summary>
        /// These labels are set once in the constructor from resources and raise no change
        /// notification.
        /// </summary>
        public string GamerHandlerLabel { get; set; }

        public string DateOfBirthLabel { get; set; }

        public string RequiredText { get; set; }

        public string AvatarLabel { get; set; }

        public string SaveText { get; set; }

        public DelegateCommand CloseModal { get; set; }

        /// <summary>
        /// Runs HandleSaveButton, which saves whichever fields are visible, not only the gamer
        /// handle.
        /// </summary>
        public DelegateCommand SaveGamerHandle { get; set; }


        #endregion Getters and Setters

        /// <summary>
        /// Publishes the close event and then reports whether a date of birth was saved. True is
        /// sent only when a date of birth was part of the save, and false when only the gamer
        /// handle was saved. With both fields visible, the dialog waits until both saves have
        /// reported back.
        /// </summary>
        private void HandleSavedData()
        {
            // Visibility, not readiness, decides which saves are awaited. With both fields shown,
            // a gamer handle reply alone (GHSaved true, DOBSaved false) matches neither inner
            // branch, so nothing is published until the date of birth reply sets DOBSaved.
            if (GamerHandleFieldsVisablity == Visibility.Visible)
            {
                if (DateOfBirthDropDownVisablity == Visibility.Visible && GHSaved && DOBSaved)
                { // DOB and GH Visible and they have been saved
                    // CloseModalAction is subscribed on the publisher thread, so RequestClose
                    // fires inside this Publish, before the save result below is published.
                    _eventAggregator.GetEvent<CloseOnboardingModalUnified>().Publish();
                    _eventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Publish(true);
                }
                else if (GHSaved && DateOfBirthDropDownVisablity != Visibility.Visible)
                { // GH has been saved
                    _eventAggregator.GetEvent<CloseOnboardingModalUnified>().Publish();
                    _eventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Publish(false);
                }
            }
            else if (DOBSaved)
            {
                _eventAggregator.GetEvent<CloseOnboardingModalUnified>().Publish();
                _eventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Publish(true);
            }
        }

        /// <summary>
        /// Handler for ToggleOnbardingSpinnerOff; it lets another publisher restore the save
        /// button, which matters on the date of birth path because that reply carries no failure
        /// flag.
        /// </summary>
        private void HideSpinnerHandler()
        {
            ShowSaveSpinner(false);
        }

        /// <summary>
        /// Spinner and button are toggled as a pair, so exactly one of them is Visible after each
        /// call.
        /// </summary>
        internal virtual void ShowSaveSpinner(bool ShowSpinner)
        {
            if (ShowSpinner)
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
        /// Virtual wrapper around the static network check, so an override can drive
        /// HandleSaveButton's offline branch.
        /// </summary>
        internal virtual bool IsInternetAvailableWrapper()
        {
            return Networking.IsInternetAvailable;
        }

        private void HandleSaveButton()
        {
            // The spinner is shown before the network check, so the offline branch must hide it
            // again.
            ShowSaveSpinner(true);
            if (IsInternetAvailableWrapper())
            {
                // Removing earlier reply subscriptions first means a repeated press does not stack
                // handlers and receive each reply twice.
                _eventAggregator.GetEvent<GamerHandleFieldSaved>().Unsubscribe(HandleGamerHandleSaved);
                _eventAggregator.GetEvent<DateOfBirthFieldSaved>().Unsubscribe(HandleDateOfBirthSaved);
                if (GamerHandleFieldsVisablity == Visibility.Visible)
                {
                    // Subscribing before publishing the initiate event means a reply published
                    // synchronously during that Publish is still received. When both fields are
                    // visible, each reply is awaited independently.
                    _eventAggregator.GetEvent<GamerHandleFieldSaved>().Subscribe(HandleGamerHandleSaved);
                    _eventAggregator.GetEvent<InitiateOnboardingGamerHandleSave>().Publish();
                }
                if (DateOfBirthDropDownVisablity == Visibility.Visible)
                {
                    _eventAggregator.GetEvent<DateOfBirthFieldSaved>().Subscribe(HandleDateOfBirthSaved);
                    _eventAggregator.GetEvent<InitiateOnboardingDateOfBirthSave>().Publish();
                }
            }
            else
            {
                // Offline: no save events are published, and a BaseModal dialog shows the
                // network-unavailable message and view enum; its callback is null, so nothing runs
                // here when it closes.
                ShowSaveSpinner(false);
                DialogParameters dialogParameters = new DialogParameters();
                dialogParameters.Add("ErrorMessage", Resources.Network_Unavailable);
                dialogParameters.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                _dialogService.ShowDialog("BaseModal", dialogParameters, null);
            }
        }

        private void ToggleSaveGH(bool IsSaveEnabled)
        {
            // Goes through the property setter so SaveEnabled is recomputed; ToggleSaveDOB below
            // does the same for the date of birth flag.
            GHsaveEnabled = IsSaveEnabled;
        }

        private void ToggleSaveDOB(bool IsSaveEnabled)
        {
            DOBsaveEnabled = IsSaveEnabled;
        }

        private void HandleDateOfBirthSaved()
        {
            // One-shot: the handler unsubscribes itself before setting the flag, so only the first
            // reply after a save press counts.
            _eventAggregator.GetEvent<DateOfBirthFieldSaved>().Unsubscribe(HandleDateOfBirthSaved);
            DOBSaved = true;
        }

        private void HandleGamerHandleSaved(bool saveSuccessfully)
        {
            _eventAggregator.GetEvent<GamerHandleFieldSaved>().Unsubscribe(HandleGamerHandleSaved);
            // On failure GHSaved stays false, so the dialog stays open and the save button returns
            // for another try.
            if (saveSuccessfully)
            {
                GHSaved = true;
            }
            else
            {
                ShowSaveSpinner(false);
            }
        }

        private void HandleCloseModalButton()
        {

            // Cancel closes through the same event as a save and reports false, meaning no date of
            // birth was saved.
            _eventAggregator.GetEvent<CloseOnboardingModalUnified>().Publish();
            _eventAggregator.GetEvent<UnifiedOnboardingModalClosedWithSave>().Publish(false);
            // Cancel analytics are sent only for one app descriptor value; the returned task is
            // not awaited, so closing does not wait for it.
            if (_store.Descriptor == ConstantsUnifiedLogin.AppDescriptor.OMEN)
                AnalyticsBridgeWrapper.SetEventAnalyticsWrapper(AnalyticsLibraryEnums.EventCategoryNames.Account, AnalyticsLibraryEnums.EventActionNames.SetGamerHandleCancel, "NA").ConfigureAwait(false);
        }

        /// <summary>
        /// Runs for every CloseOnboardingModalUnified publication, including this instance's save
        /// and cancel paths; the null-conditional invoke skips the call when nothing listens.
        /// </summary>
        public void CloseModalAction()
        {
            DialogResult dialogResult = new DialogResult(ButtonResult.None, new DialogParameters());
            RequestClose?.Invoke(dialogResult);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // Resetting the saved flags runs HandleSavedData with both false, which publishes
            // nothing; the visibilities set below then govern the next save.
            DOBSaved = false;
            GHSaved = false;

            AnalyticsBridgeWrapper.SetCurrentViewAndTrackViewWrapper("/setgamerhandle");
            bool outPut;
            // Each key is read as a bool; a missing key and a false value both fall through to the
            // next check.
            bool getSpectateVersion = parameters.TryGetValue("ShowOGHVersion", out outPut);
            bool outPut2;
            bool getDobAndGH = parameters.TryGetValue("ShowDobAndGH", out outPut2);
            bool outPut3;
            bool getDobOnly = parameters.TryGetValue("ShowDobOnly", out outPut3);
            bool outPut4;
            bool getArtworkDownload = parameters.TryGetValue("ShowArtGalleryText", out outPut4);

            // The checks run in a fixed order, and the first key that is present and true wins.
            // With ShowDobAndGH = true and ShowDobOnly = true and ShowOGHVersion absent, the
            // combined 402 by 487 layout with both fields is chosen.
            if (getSpectateVersion && outPut)
            {
                // Wide borderless layout with a side image, a title, a tinted overlay brush parsed
                // from a hex string, and only the gamer handle fields.
                WindowWidth = 690;
                WindowHeight = 409;
                BorderThickness = new Thickness(0);
                SideImageVisibility = Visibility.Visible;
                DateOfBirthDropDownVisablity = Visibility.Collapsed;
                GamerHandleFieldsVisablity = Visibility.Visible;
                BackgroundOverlayColor = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#D8000000");
                OnboardingDesc = Properties.Resources.FriendsOnboardingSubTitle;
                TitleVisibility = Visibility.Visible;
            }
            else if (getDobAndGH && outPut2)
            {
                WindowWidth = 402;
                WindowHeight = 487;
                BorderThickness = new Thickness(1);
                SideImageVisibility = Visibility.Collapsed;
                // The only layout showing both fields, so SaveEnabled needs both readiness flags
                // and closing waits for both saves.
                DateOfBirthDropDownVisablity = Visibility.Visible;
                GamerHandleFieldsVisablity = Visibility.Visible;
                BackgroundOverlayColor = new System.Windows.Media.SolidColorBrush(Colors.Transparent);
                OnboardingDesc = Properties.Resources.OnboardingGamerHandleWithDobDesc;
                TitleVisibility = Visibility.Collapsed;
            }
            else if (getDobOnly && outPut3)
            {
                // Date of birth only: SaveEnabled follows date of birth readiness alone, and that
                // save closes the dialog reporting true.
                WindowWidth = 402;
                WindowHeight = 409;
                BorderThickness = new Thickness(1);
                SideImageVisibility = Visibility.Collapsed;
                DateOfBirthDropDownVisablity = Visibility.Visible;
                GamerHandleFieldsVisablity = Visibility.Collapsed;
                BackgroundOverlayColor = new System.Windows.Media.SolidColorBrush(Colors.Transparent);
                OnboardingDesc = Properties.Resources.OnboardingDateOfBirthDesc;
                TitleVisibility = Visibility.Collapsed;
            }
            else if (getArtworkDownload && outPut4)
            {
                WindowWidth = 402;
                WindowHeight = 409;
                BorderThickness = new Thickness(1);
                SideImageVisibility = Visibility.Collapsed;
                DateOfBirthDropDownVisablity = Visibility.Collapsed;
                GamerHandleFieldsVisablity = Visibility.Visible;
                BackgroundOverlayColor = new System.Windows.Media.SolidColorBrush(Colors.Transparent);
                OnboardingDesc = Properties.Resources.OnboardingArtworkDesc;
                TitleVisibility = Visibility.Collapsed;
            }
            else
            { // Default if no bool passed, show just gamerhandle
                WindowWidth = 402;
                WindowHeight = 409;
                BorderThickness = new Thickness(1);
                SideImageVisibility = Visibility.Collapsed;
                DateOfBirthDropDownVisablity = Visibility.Collapsed;
                GamerHandleFieldsVisablity = Visibility.Visible;
                BackgroundOverlayColor = new System.Windows.Media.SolidColorBrush(Colors.Transparent);
                // Matches the artwork layout except for this description text.
                OnboardingDesc = Properties.Resources.SpectateGamerHandleDescText;
                TitleVisibility = Visibility.Collapsed;
            }
        }
    }
}
