/*
 * Drives the keyboard key-assignment page. It builds the keyboard, key-configuration and tutorial
 * child view models around one shared remap model, and reacts to Prism navigation, window focus,
 * minimize and close. Entering the module from outside subscribes to window focus changes and
 * reloads link data, and it calls StopRemap when the OMENKeyboardRemapLauncher process is running.
 * Leaving calls StartRemap again under that same condition and unsubscribes. Losing focus,
 * minimizing, closing the window and profile switches also call StartRemap, and clearing every
 * assignment goes through a confirmation dialog whose buttons share one command.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.KeyboardRemapModule.Enums;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.Properties;
using IXVEVO.Omen.KeyboardRemapModule.ViewModels.Tutorials;
using IXVEVO.Omen.Logger;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels
{
    public class KeyboardRemapControlViewModel : BindableBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        /// <summary>
        /// The same model instance is handed to KeyboardVM and ConfigureVM in the constructor, so
        /// link table changes made here are seen by both children.
        /// </summary>
        private IKeyboardRemapModel _model;
        protected IRegionManager _regionManager;

        private KeyboardViewModel _keyboardVM;
        public KeyboardViewModel KeyboardVM
        {
            get => _keyboardVM;
            set => SetProperty(ref _keyboardVM, value);
        }

        private KeyConfigureViewModel _configureVM;
        public KeyConfigureViewModel ConfigureVM
        {
            get => _configureVM;
            set => SetProperty(ref _configureVM, value);
        }

        public TutorialMainViewModel _tutorialVM;
        public TutorialMainViewModel TutorialVM
        {
            get => _tutorialVM;
            set => SetProperty(ref _tutorialVM, value);
        }

        private DelegateCommand<object> _clearAllKeysCommand;
        public DelegateCommand<object> ClearAllKeysCommand
        {
            get => _clearAllKeysCommand;
            set => SetProperty(ref _clearAllKeysCommand, value);
        }

        private ConfirmDialogControlViewModel _deleteAllConfirmDialogVM;
        public ConfirmDialogControlViewModel DeleteAllConfirmDialogVM
        {
            get => _deleteAllConfirmDialogVM;
            set => SetProperty(ref _deleteAllConfirmDialogVM, value);
        }

        private DelegateCommand<object> _confirmDialogButtonClickCommand;

        public DelegateCommand<object> ConfirmDialogButtonClickCommand
        {
            get => _confirmDialogButtonClickCommand;
            set => SetProperty(ref _confirmDialogButtonClickCommand, value);
        }

        /// <summary>
        /// Registry-backed settings, read here only for the flag that tells whether the tutorial
        /// has already been shown.
        /// </summary>
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());
        /// <summary>
        /// Shared focus-change event; it is subscribed on the first entry into the module and
        /// unsubscribed in OnNavigatedFrom, so focus changes are handled only while the page is in
        /// use.
        /// </summary>
        private readonly WindowActiveStateChange _windowActiveStateChange = OmenPubSubEventBase<WindowActiveStateChange, bool>.Instance;

        private bool _isActive;

        /// <summary>
        /// Set on the first outside entry and cleared in OnNavigatedFrom, so moving between the
        /// module's own views does not repeat the entry work.
        /// </summary>
        private bool _isInsideModule = false;
        internal bool IsWindowActive { get; set; } = true;

        /// <summary>
        /// ConfirmDialogButtonClickCommand must exist before InitConfirmDialogVM runs, because the
        /// dialog copies that command into its buttons; built earlier, they would hold null.
        /// </summary>
        public KeyboardRemapControlViewModel(IKeyboardRemapModel model, IRegionManager regionManager)
        {
            this._model = model;
            this._regionManager = regionManager;
            KeyboardVM = new KeyboardViewModel(this._model, regionManager);
            ConfigureVM = new KeyConfigureViewModel(this._model, regionManager);
            TutorialVM = new TutorialMainViewModel();
            ConfirmDialogButtonClickCommand = new DelegateCommand<object>(ConfirmDialogButtonClick);
            ClearAllKeysCommand = new DelegateCommand<object>(ClearAllKeysClick);
            DeleteAllConfirmDialogVM = InitConfirmDialogVM();

            // Wiring the view model's own event makes the profile-change subscription follow
            // IsActive.
            IsActiveChanged += OnActiveChanged;
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                // Raising only on a real change keeps repeated sets of the same value from
                // subscribing OnProfileChanged twice.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler IsActiveChanged;

        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        /// <summary>
        /// Losing focus calls StartRemap before recording OGHLostFocus; regaining focus only
        /// records the state and leaves remapping as it is.
        /// </summary>
        internal void HandleWindowStateChange(bool isActive)
        {
            IsWindowActive = isActive;
            if (IsWindowActive)
            {
                OMENEventSource.Log.Info("KBREMAP HandleWindowStateChange OGH get focus");
                StateManager.Instance.SetState(UIState.OGHGetFocus);
            }
            else
            {
                OMENEventSource.Log.Info("KBREMAP HandleWindowStateChange OGH LOST focus");
                _model.StartRemap();
                StateManager.Instance.SetState(UIState.OGHLostFocus);
            }
        }

        /// <summary>
        /// The link table is reloaded first so the children read the new data; KeySelectIndex -1
        /// clears any selected key.
        /// </summary>
        public void ReloadData()
        {
            _model.ReloadLinkTable();
            KeyboardVM.KeySelectIndex = -1;
            KeyboardVM.UpdateKeyAssignedStatus();
            ConfigureVM.ReloadSubVMData();
        }

        /// <summary>
        /// Only opens the dialog; keys are cleared later in ConfirmDialogButtonClick, and only for
        /// the OK button.
        /// </summary>
        private void ClearAllKeysClick(object obj)
        {
            DeleteAllConfirmDialogVM.IsShowConfirmDialog = true;
        }

        /// <summary>
        /// The links are cleared and the views refreshed before SyncData, then the multi-key list
        /// is cleared and a ProfileSettingsSavedEvent is published. The argument is ignored.
        /// </summary>
        private void ClearAllKeys(object obj)
        {
            _model.ClearAllLinks();
            ReloadData();
            _model.SyncData();
            ConfigureVM.MultiKeyVM.ClearAllClickCommand.Execute();
            KeyboardRemapAnalytics.ButtonClickAnalytics(KeyboardRemapAnalytics.ButtonHitLabel.ClearAll);

            OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
        }

        [ExcludeFromCodeCoverage]
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each child view is initialised once, on the first navigation that finds it
            // uninitialised.
            if (KeyboardVM.ViewInited == false)
            {
                KeyboardVM.InitKeyboardView();
            }

            if (ConfigureVM.ViewInited == false)
            {
                ConfigureVM.InitConfigureView();
            }

            if (TutorialVM.ViewInited == false)
            {
                TutorialVM.InitTutorialView();
            }

            // The flag defaults to false when absent, so the tutorial starts until the flag is
            // set; this check runs on every navigation, before the early returns.
            if (!_omenCommandCenterRegistry.GetBooleanValue("KeyboardRemapTutorialPageShowed", false, null))
            {
                TutorialVM.StartTutorialFlow();
            }
            // Navigation to one of the module's own views stops here, so remap stop, reload and
            // analytics run only when arriving from outside.
            if (!string.IsNullOrEmpty(navigationContext.Uri.OriginalString) && KeyboardRemapConsts.ViewList.Contains(navigationContext.Uri.ToString()))
            {
                return;
            }
            if (_isInsideModule)
                return;

            _isInsideModule = true;

            _windowActiveStateChange.Subscribe(HandleWindowStateChange);
            ReloadData();

            // While the launcher process runs, StopRemap is called, and OnNavigatedFrom calls
            // StartRemap on leaving under the same check.
            var isOutsideAppRunning = KeyboardRemapAppInstallUtilities.Create().AnyProcessExists(new string[] { "OMENKeyboardRemapLauncher" });
            if(isOutsideAppRunning)
            {
                _model.StopRemap();
            }
            ModuleAnalyticsBase.TrackViewWithTrackId(Guid.NewGuid().ToString(), "/KeyAssignment");
            OMENEventSource.Log.Info($"KBREMAP helper alive {isOutsideAppRunning}");
        }

        [ExcludeFromCodeCoverage]
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // The install work is started in the background and not awaited, so navigation goes
            // ahead while helper files are checked, copied or launched.
            Task.Run(() =>
            {
                var installHelper = OmenInstallMonitorAppInstallUtilities.Create();
                if (!installHelper.IsHelperInProgramFiles())
                {
                    installHelper.CopyFilesFromUWPToTempWin32();
                }
                IAppInstallUtilities _keyboardRemapApp = KeyboardRemapAppInstallUtilities.Create();
                var isAppExistOutside = _keyboardRemapApp.IsHelperInProgramFiles();
                var isForceUpdateNeeded = _keyboardRemapApp.IsForceUpdateNeeded();

                _keyboardRemapApp.AnyProcessExists(new string[] { "OMENKeyboardRemapLauncher" });

                OMENEventSource.Log.Info($"IsHelperInProgramFiles  {isAppExistOutside}");
                OMENEventSource.Log.Info($"IsForceUpdateNeeded     {isForceUpdateNeeded}");

                // The helper is copied and launched when it is missing from Program Files or a
                // forced update is reported.
                if (!isAppExistOutside || isForceUpdateNeeded)
                {
                    _keyboardRemapApp.CopyFileAndLaunchHelper();
                }
            });
            // Always true, so Prism reuses this instance instead of creating a new view model.
            return true;
        }

        [ExcludeFromCodeCoverage]
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Mirrors the check in OnNavigatedTo: remapping is started again only when the
            // launcher process exists.
            if (KeyboardRemapAppInstallUtilities.Create().AnyProcessExists(new string[] { "OMENKeyboardRemapLauncher" }))
            {
                _model.StartRemap();
            }
            _windowActiveStateChange.Unsubscribe(HandleWindowStateChange);
            DeleteAllConfirmDialogVM.IsShowConfirmDialog = false;
            // Resetting the flag makes the next outside entry run the full setup again.
            _isInsideModule = false;
        }

        /// <summary>
        /// Called while the page is active; a pending clear-all dialog is closed, the new profile's
        /// links are reloaded and StartRemap is called.
        /// </summary>
        private void OnProfileChanged()
        {
            OMENEventSource.Log.Info("KBREMAP OnProfileChanged");
            DeleteAllConfirmDialogVM.IsShowConfirmDialog = false;
            ReloadData();
            _model.StartRemap();
        }

        /// <summary>
        /// Never blocks closing; it only calls StartRemap before the window goes away.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            _model.StartRemap();
            return false;
        }

        /// <summary>
        /// Only Minimized triggers StartRemap; Normal and Maximized are ignored.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            if (state == WindowState.Minimized)
            {
                _model.StartRemap();
            }
        }

        /// <summary>
        /// OK, Cancel and the close button share one command, and the handler tells them apart by
        /// the parameter string. The two description lines use the same style from application
        /// resources.
        /// </summary>
        private ConfirmDialogControlViewModel InitConfirmDialogVM()
        {
            ConfirmDialogControlViewModel viewModel = new ConfirmDialogControlViewModel()
            {
                ConfirmDialogWidth = 400,
                ButtonPadding = new Thickness(0, 0, 0, 0),
                TitleText = Resources.Text_ClearAllKey_Title,
                ContentText = Resources.Text_ClearAllKey_Description,
                LeftButtonText = Resources.Text_Dialog_OK,
                RightButtonText = Resources.Text_Dialog_CANCEL,
                LeftButtonClickCommand = ConfirmDialogButtonClickCommand,
                RightButtonClickCommand = ConfirmDialogButtonClickCommand,
                CloseButtonClickCommand = ConfirmDialogButtonClickCommand,
                Layout2Button = true,
            };

            var confirmDialogContentCollection = new ObservableCollection<MenuItem>();
            MenuItem menuItem = new MenuItem()
            {
                MenuData = Resources.Text_ClearAllKey_Description1,
                MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style,
            };
            confirmDialogContentCollection.Add(menuItem);

            menuItem = new MenuItem()
            {
                MenuData = Resources.Text_ClearAllKey_Description2,
                MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style,
            };
            confirmDialogContentCollection.Add(menuItem);
            viewModel.ConfirmDialogContentCollection = confirmDialogContentCollection;

            return viewModel;
        }

        private void ConfirmDialogButtonClick(object obj)
        {
            // A non-string parameter becomes null, and it only closes the dialog. For example,
            // "Left" (the OK button) clears all keys, while a right button or close parameter just
            // hides the dialog.
            string type = obj as string;
            OMENEventSource.Log.Info("KeyboardRemapControlViewModel DeleteAllConfirmDialogVM");
            if (type == Enums.ConfirmDialogButtonType.Left.ToString())
            {
                ClearAllKeys(string.Empty);
            }

            DeleteAllConfirmDialogVM.IsShowConfirmDialog = false;
        }
    }
}
