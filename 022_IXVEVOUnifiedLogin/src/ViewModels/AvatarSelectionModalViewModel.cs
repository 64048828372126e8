/*
 * Backs a Prism dialog where the user picks an avatar and saves it to the account. When the dialog
 * opens, OnDialogOpened reads "AvatarName", shows that image through
 * HandleSelecetedAvatarImageChange, and navigates "AvatarBottomRegion" to "AvatarSelectUnified"
 * with the same name. After that, event-aggregator events change the shown image and whether
 * saving is enabled. Saving goes through HandleSaveAndSpinner, which checks connectivity, shows a
 * spinner and runs SaveAvatarCommand on a pool thread. That method sends the merged account data,
 * then either publishes the change and a close event or closes the dialog and shows an error
 * modal. Every close goes through CloseModalAction raising RequestClose.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;

using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static IXVEVO.UnifiedLogin.Utilities.AvatarImageMetadataListUnifiedLogin;
using System.ComponentModel.Design;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// Dialog-aware view model whose state is changed both by bindings on the UI thread and by
    /// SaveAvatarCommand on a pool thread, which routes its UI changes through the Dispatcher.
    /// </summary>
    internal class AvatarSelectionModalViewModel : DialogAwareBindableBase
    {
        #region Event Aggregator Objects
        private IEventAggregator _eventAggregator;
        #endregion

        #region Private Objects
        private readonly IDialogService _dialogService;

        private BaseOAuthClient _clientConfig;

        private string _subTitleText;
        private string _titleText;
        private string _cancelText;
        private string _saveText;
        private string _selectedAvatarName;
        private string _avatarName;
        private AccountInfoHelper _accountInfoHelper;
        private AnalyticsBridge _analyticsBridge;

        // Internal variables
        private ImageSource _selectedImageSourceSmall = new BitmapImage(new Uri(Application.Current.FindResource("Unified_AvatarDefaultImageSmallUri").ToString()));
        /// <summary>
        /// Field initializers load the default medium and small images from application resources,
        /// so Application.Current must exist and hold both keys before construction. These images
        /// stay shown until HandleSelecetedAvatarImageChange assigns others.
        /// </summary>
        private ImageSource _selectedImageSource = new BitmapImage(new Uri(Application.Current.FindResource("Unified_AvatarDefaultImageMediumUri").ToString()));

        // Properties
        private bool _isSaveEnabled;
        /// <summary>
        /// Left at the enum default, Visibility.Visible, so the save button starts visible while
        /// the spinner starts hidden.
        /// </summary>
        private Visibility _saveButtonVisibility;
        private Visibility _saveSpinnerVisability = Visibility.Hidden;

        // BasePath for avatar images
        private CommonStore _store = new CommonStore();
        #endregion

        #region Region Object
        /// <summary>
        /// Used only by OnDialogOpened to fill the bottom selection region.
        /// </summary>
        private IRegionManager RegionManager { get; }
        #endregion

        #region Commands
        public DelegateCommand CloseModal { get; set; }
        #endregion
        #region Dialog Window
        /// <summary>
        /// Raised only by CloseModalAction; the dialog host listens to it to close the window.
        /// </summary>
        public override event Action<IDialogResult> RequestClose;
        #endregion

        #region Methods
        /// <summary>
        /// A new command is built on every read, with no can-execute predicate, so this command
        /// itself never blocks saving; IsSaveEnabled is a separate bindable flag.
        /// </summary>
        public DelegateCommand SaveAvatar => new DelegateCommand(HandleSaveAndSpinner);
        #endregion

        #region Properties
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
            get { return _saveButtonVisibility; }
            set { SetProperty(ref _saveButtonVisibility, value); }
        }

        public Visibility SaveSpinnerVisability
        {
            get { return _saveSpinnerVisability; }
            set { SetProperty(ref _saveSpinnerVisability, value); }
        }

        public bool CustomError { get; set; }

        /// <summary>
        /// SaveAvatarCommand and OnDialogOpened use these wrappers rather than the fields, so an
        /// instance assigned here replaces the one the constructor created for those calls.
        /// </summary>
        internal AccountInfoHelper AccountInfoHelperWrapper
        {
            get => _accountInfoHelper;
            set => _accountInfoHelper = value;
        }

        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get => _analyticsBridge;
            set => _analyticsBridge = value;
        }

        #endregion

        #region Initalization
        public AvatarSelectionModalViewModel(IEventAggregator eventAggregator,
                                IRegionManager regionManager,
                                IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            this.RegionManager = regionManager;
            _accountInfoHelper = new AccountInfoHelper();
            _analyticsBridge = new AnalyticsBridge();

            //Display The Text
            TitleText = Properties.Resources.Avatar_Edit.ToUpper();
            CancelText = Properties.Resources.Text_Cancel.ToUpper();
            SaveText = Properties.Resources.Text_Save.ToUpper();
            SubTitleText = Properties.Resources.Avatar_Choose;

            // Each event is first unsubscribed for this handler on this instance and then
            // subscribed again, so a handler is registered at most once. ThreadOption.UIThread
            // makes Prism deliver the callbacks on the UI thread.
            _eventAggregator.GetEvent<SelectedAvatarImageChangedEventUnified>().Unsubscribe(HandleSelecetedAvatarImageChange);
            _eventAggregator.GetEvent<SelectedAvatarImageChangedEventUnified>().Subscribe(HandleSelecetedAvatarImageChange, ThreadOption.UIThread);

            _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEventUnified>().Unsubscribe(HandleSaveEnabled);
            _eventAggregator.GetEvent<ChooseAvatarChangeSaveEnabledEventUnified>().Subscribe(HandleSaveEnabled, ThreadOption.UIThread);

            _eventAggregator.GetEvent<CloseAvatarModalUnified>().Unsubscribe(HandleCloseAvatarModal);
            _eventAggregator.GetEvent<CloseAvatarModalUnified>().Subscribe(HandleCloseAvatarModal, ThreadOption.UIThread);

            // Commands
            CloseModal = new DelegateCommand(CloseModalAction);
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// The button and the spinner always take opposite visibilities. Callers running off the UI
        /// thread wrap this call in Dispatcher.Invoke.
        /// </summary>
        internal virtual void ShowSaveSpinner(bool ShowSpinner)
        {
            if (ShowSpinner)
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
        /// Virtual so a subclass can replace the static connectivity check.
        /// </summary>
        internal virtual bool IsInternetAvailableWrapper()
        {
            return Networking.IsInternetAvailable;
        }

        /// <summary>
        /// Task.Run is not awaited, so the command returns at once while the save continues. The
        /// catch handles anything thrown by SaveAvatarCommand, including failures reading local
        /// storage or calling the network. It hides the spinner and shows the error modal on the UI
        /// thread.
        /// </summary>
        private void HandleSaveAndSpinner()
        {
            if (IsInternetAvailableWrapper())
            {
                ShowSaveSpinner(true);

                // The save runs on a pool thread, so every UI change inside SaveAvatarCommand goes
                // through the Dispatcher. The spinner stays visible until that method reaches its
                // last step or throws.
                Task.Run(async () =>
                {
                    try
                    {
                        await SaveAvatarCommand();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("SaveAvatarCommand failed. exception: " + ex.Message);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ShowSaveSpinner(false);
                            var dialogRes = new DialogParameters();
                            dialogRes.Add("ViewEnum", CommonModalViewEnum.ErrorModal);
                            dialogRes.Add("ErrorMessage", Properties.Resources.Avatar_User_Update_Fail);
                            this._dialogService.ShowDialog("BaseModal", dialogRes, null);
                        });
                    }
                });
            }
            else
            {
                // When offline, no spinner is shown and the save is never attempted; only the
                // unavailable-network modal opens.
                var dialogRes = new DialogParameters();
                dialogRes.Add("ErrorMessage", Properties.Resources.Network_Unavailable);
                dialogRes.Add("ViewEnum", CommonModalViewEnum.UnavailableNetworkModal);
                this._dialogService.ShowDialog("BaseModal", dialogRes, null);
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body on the UI thread. It runs synchronously if the caller is
        /// already on that thread, as it is from OnDialogOpened and from UIThread subscriptions.
        /// </summary>
        internal virtual void HandleSelecetedAvatarImageChange(string newImageFile)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The literal "AvatarDefaultImage" selects the bundled resource images instead of
                // a file under AvatarBasePath.
                if (newImageFile == "AvatarDefaultImage")
                {
                    BitmapImage UpdateAvatarDefaultImageSource = new BitmapImage(new Uri(Application.Current.FindResource("Unified_AvatarDefaultImageMediumUri").ToString()));
                    BitmapImage UpdateAvatarDefaultImageSourceSmall = new BitmapImage(new Uri(Application.Current.FindResource("Unified_AvatarDefaultImageSmallUri").ToString()));
                    SelectedImageSource = UpdateAvatarDefaultImageSource;
                    SelectedImageSourceSmall = UpdateAvatarDefaultImageSourceSmall;
                    SelectedAvatarName = newImageFile;
                }
                else
                {
                    try
                    {
                        BitmapImage UpdateAvatarImageSource = new BitmapImage(new Uri(Path.Combine(_store.AvatarBasePath, newImageFile)));
                        // The small image is found by name substitution, e.g.
                        // "cat_hero_160x160.png" becomes "cat_hero_32x32.png". A name without
                        // "160x160" makes the small image load the same file.
                        string imageChangeString = newImageFile.Replace("160x160", "32x32");
                        BitmapImage UpdateAvatarImageSourceSmall = new BitmapImage(new Uri(Path.Combine(_store.AvatarBasePath, imageChangeString)));

                        // Both bitmaps are built before either is assigned, so a failure on the
                        // small one leaves both previous images in place.
                        SelectedImageSource = UpdateAvatarImageSource;
                        SelectedImageSourceSmall = UpdateAvatarImageSourceSmall;

                        // SelectedAvatarName changes only when the image loads.
                        SelectedAvatarName = newImageFile;
                    }
                    catch (Exception ex)
                    {
                        // Any load failure, including a null name rejected by Path.Combine, is
                        // only logged. The previous images and SelectedAvatarName stay as they
                        // were.
                        Log.Error("Avatar selection failed. exception: " + ex.Message);
                        VSAppCenterLogger.Instance?.SendEvent(
                            "UnifiedLoginEvent", 
                            $"{ex.StackTrace} : Exception : Avatar selection failed : {ex}");
                    }
                }
            });
        }

        /// <summary>
        /// Runs on a pool thread from HandleSaveAndSpinner. Exceptions are not caught here but
        /// propagate to that caller.
        /// </summary>
        internal virtual async Task SaveAvatarCommand()
        {
            UserInfoResponse Response = new UserInfoResponse(false, "");
            // Keeps everything before the last underscore, e.g. "cat_hero_160x160.png" gives
            // "cat_hero". This value is only used as the analytics label. A name without '_' is
            // used whole.
            string labelSource = SelectedAvatarName ?? string.Empty;
            int underscoreIndex = labelSource.LastIndexOf('_');
            string avatarCategoryAndFilename = underscoreIndex >= 0 ? labelSource.Substring(0, underscoreIndex) : labelSource;
            // Only the user name, first and last name and gamer handle come from local storage.
            // The avatar id and name come from the current selection, and every other field is
            // sent as an empty string.
            AccountInfo storage = AccountInfoHelperWrapper.GetAccountInfoFromLocalStorage();

            AccountInfo UpdateAccountInfo = new AccountInfo("", "", "", storage.UserName, storage.FirstName, storage.LastName, storage.GamerHandle, "",
                AvatarImageMetadataListUnifiedLogin.Instance.getAvatarIdFromAvatarName(SelectedAvatarName), SelectedAvatarName, "", "", "", "");

            // The network call's sessionMgrResult decides which branch runs; false means the
            // account was not updated.
            bool result = (await AccountInfoHelperWrapper.SetAccountInfoToNetwork(UpdateAccountInfo)).sessionMgrResult;

            if (result == false)
            {
                // On failure the dialog is closed first, and the error modal then opens on its
                // own.
                Log.Info("SaveAvatarCommand: Avatar save failed.");
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CloseModalAction();
                    // Show error modal if save failed.
                    var dialogRes = new DialogParameters();
                    dialogRes.Add("ViewEnum", CommonModalViewEnum.ErrorModal);
                    dialogRes.Add("ErrorMessage", Properties.Resources.Avatar_User_Update_Fail);
                    this._dialogService.ShowDialog("BaseModal", dialogRes, null);
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<AvatarImageChangedUnified>().Publish(SelectedAvatarName);
                });

                // The analytics task is not awaited, so the save continues without waiting for it.
                // Any exception it raises is not observed here.
                AnalyticsBridgeWrapper.SetEventAnalyticsWrapper(
                    AnalyticsLibraryEnums.EventCategoryNames.Account,
                    AnalyticsLibraryEnums.EventActionNames.SaveAvatar,
                    avatarCategoryAndFilename).ConfigureAwait(false);

                // This instance subscribed to CloseAvatarModalUnified, so the publish reaches
                // HandleCloseAvatarModal and closes this dialog; any other subscribers are
                // notified too.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<CloseAvatarModalUnified>().Publish();
                });
            }
            // Runs after both the success and the failure branch, so the spinner is hidden after
            // the close has been requested.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowSaveSpinner(false);
            });
        }

        private void HandleCloseAvatarModal()
        {
            CloseModalAction();
        }

        /// <summary>
        /// Called on the UI thread through the ChooseAvatarChangeSaveEnabledEventUnified
        /// subscription.
        /// </summary>
        public void HandleSaveEnabled(bool saveEnabled)
        {
            IsSaveEnabled = saveEnabled;
        }

        /// <summary>
        /// Closes with ButtonResult.None and empty parameters, so the dialog returns no choice
        /// through its result. If nothing listens to RequestClose, the call does nothing.
        /// </summary>
        public virtual void CloseModalAction()
        {
            var result = new DialogResult(ButtonResult.None, new DialogParameters());
            RequestClose?.Invoke(result);
        }

        #endregion

        #region DialogAware members

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // Not awaited, so opening the dialog does not wait for the analytics call.
            AnalyticsBridgeWrapper.EditAvatarClickedWrapper().ConfigureAwait(false);

            // The name given by the opener becomes both the shown image and the value passed to
            // the bottom region.
            AvatarName = parameters.GetValue<string>("AvatarName");

            // Call on the avatar changed handler to update the UI with the selected avatar
            HandleSelecetedAvatarImageChange(AvatarName);

            NavigationParameters np = new NavigationParameters();
            np.Add("AvatarName", AvatarName);
            // Loads the avatar selection view into the bottom region with the current name, so
            // that view can start from the avatar already chosen.
            RegionManager.RequestNavigate("AvatarBottomRegion", "AvatarSelectUnified", np);
        }
        #endregion
    }
}
