/*
 * Runs a mouse button-assignment screen that keeps a working list of macro items (_macroListAll)
 * and a snapshot of the last loaded or applied state (_macroListAllBackup). Apply and Discard are
 * enabled only while the two lists serialize to different JSON. When the view is entered with no
 * parameters, everything is reloaded from storage. When it is entered with parameters on return
 * from another screen, the returned item is merged in by Guid. Each physical-button tile in
 * MKeyItemCollection shows the first working macro whose AppliedButtons names that tile's key.
 * Dropping a macro on a tile and the UpdateMacroListEvent both go through
 * OnReceiveUpdateMacroListEvent. Apply writes to the device through HidCommand, saves to storage,
 * resets unclaimed buttons and retakes the snapshot.
 */
using IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Events.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Xaml;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using MainModels = IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models;
using IXVEVO.Omen.Core.UI.Common.Consts;
using System.Windows.Input;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using Newtonsoft.Json;
using DrawingColor = System.Windows.Media.Color;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.ViewModels
{
    /// <summary>
    /// Prism navigation target for the assignment screen. Nearly every member reads _nativeModel,
    /// which must be set before MKeyItemCollection, InfoHelper or any navigation callback is first
    /// used.
    /// </summary>
    public class BaseViewModel : BaseMacroViewModel, INavigationAware
    {
        private IMenuItem _moduleHeader;
        /// <summary>
        /// Tile collection, built lazily with one tile per entry of the model's button-type table.
        /// </summary>
        private ObservableCollection<AccessoryMouseMacrosMkey> _mkeyItemCollection;
        private DelegateCommand<object> _mKeyButtonClickCommand;
        private IMenuItem _tutorialMenuItem;
        private DelegateCommand<string> _tutorialClickCommand;
        private IMenuItem _tutorialFinishTip;
        private DelegateCommand<string> _tutorialTipClickCommand;
        private IMenuItem _warningMsgItem;
        private DelegateCommand<string> _warningMessageClickCommand;
        /// <summary>
        /// Set by CheckMouseCanAssign when no tile still produces a left click or no tile still
        /// produces a right click; while true, ApplyButtonClick does nothing.
        /// </summary>
        private bool _canNotApplyFlag;
        private bool _loadingMaskFlag;
        private MenuItem _pkeyPopupMenu;
        private AccessoryMacrosKeyPopup _popupSubMenuItem;
        private DelegateCommand<string> _popupNewClickCommand;
        private DelegateCommand<string> _popupEditClickCommand;
        private DelegateCommand<string> _popupAssignClickCommand;
        private CommonActionButtonViewModel _commonButtonDataContext;
        private bool _warningViewVisibility;
        private CommonConfirmDialogViewModel _confirmDialogVM;
        private IRegionManager _regionManager;
        /// <summary>
        /// Device model that supplies the button layout, storage access and HID commands used
        /// throughout this class.
        /// </summary>
        protected MainModels.AccessoryMouseMacroControlModelV3 _nativeModel;
        /// <summary>
        /// Created on first read of InfoHelper; see that property.
        /// </summary>
        private AccessoryAutoReportHelper _infoHelper;

        /// <summary>
        /// Working copy edited by the UI; the list control, the tiles and the device writes are all
        /// built from it.
        /// </summary>
        private ObservableCollection<AccessoryMacroItem> _macroListAll;
        /// <summary>
        /// Snapshot compared against the working copy by JSON; items added here with AppliedButtons
        /// cleared make their button assignments count as pending changes.
        /// </summary>
        private ObservableCollection<AccessoryMacroItem> _macroListAllBackup;
        /// <summary>
        /// First active view of FeatureRegion, used as the coordinate space for drag hit-testing;
        /// while it is null, InitialProfileList also creates and wires MacroListControl.
        /// </summary>
        private FrameworkElement _thisControl;
        private readonly IAnalyticsService _analyticsService;

        public string BackgroundImage => @"/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public IMenuItem ModuleHeader => _moduleHeader ?? (_moduleHeader = new MenuItem {MenuName = Resources.Text_ButtonAssignments});

        public ObservableCollection<AccessoryMouseMacrosMkey> MKeyItemCollection
        {
            get
            {
                // Each tile starts with a clone of EmptyKeyData rather than null, so code such as
                // CheckMouseCanAssign can read MacrokeyData.Name; position and style come from the
                // model's tables keyed by the same button key.
                if (_mkeyItemCollection == null)
                {
                    _mkeyItemCollection = new ObservableCollection<AccessoryMouseMacrosMkey>();
                    foreach (var item in _nativeModel.AllButtonCollectionType)
                    {
                        var key = item.Key;
                        // MenuRight/MenuTop and the fixed 112 by 88 size define the drop rectangle
                        // that OnMacroListDataDrag tests against.
                        _mkeyItemCollection.Add(new AccessoryMouseMacrosMkey(_analyticsService)
                        {
                            Type = item.Value,
                            MKeyButtonCommand = OnMkeyButtonClickCommand,
                            MacrokeyData = AccessoryMacroConsts.EmptyKeyData.Clone() as AccessoryMacroItem,
                            ViewModelDisplayStyle = _nativeModel.AllButtonCollectionStyle[key],
                            Key = key,
                            AssignTextStyle = Application.Current.Resources["MouseMacrokeyNameStyle"] as Style,
                            MenuVisibility = true,
                            MenuRight = _nativeModel.AllButtonCollectionPos[key].X,
                            MenuTop = _nativeModel.AllButtonCollectionPos[key].Y,
                            MenuWidth = 112,
                            MenuHeight = 88
                        });
                    }
                }

                return _mkeyItemCollection;
            }
            set => SetProperty(ref _mkeyItemCollection, value);
        }
        private DelegateCommand<object> OnMkeyButtonClickCommand => _mKeyButtonClickCommand ?? (_mKeyButtonClickCommand = new DelegateCommand<object>(MKeyButtonClick));

        /// <summary>
        /// Opens the popup for a tile; obj is an MKey whose integer value minus one indexes
        /// MKeyItemCollection, so a value of 3 selects the third tile (index 2), and a value of 0
        /// or below is ignored.
        /// </summary>
        private void MKeyButtonClick(object obj)
        {
            var num = (int)(MKey)obj - 1;
            if (num >= 0)
            {
                var info = MKeyItemCollection[num];
                // A tile always carries placeholder data after construction, so the default text
                // is used only if MacrokeyData was set to null elsewhere.
                PkeyPopupMenu.MenuName = info.MacrokeyData != null ? info.MacrokeyData.Name : Resources.Accessory_MacroAssign_Text_Default;
                PkeyPopupMenu.MenuVisibility = true;
                PkeyPopupSubMenu.MacrokeyData = info.MacrokeyData;
                PkeyPopupSubMenu.AssignedKey = info;
                string pkey = info.Key.ToString();
                bool flag = false;
                // Edit is enabled only for a custom (non-preset) macro whose AppliedButtons
                // actually names this tile's key; presets and the empty placeholder leave it
                // disabled.
                if (info.MacrokeyData != null && 
                    !info.MacrokeyData.IsPresetMacro &&
                    info.MacrokeyData.AppliedButtons != null && 
                    info.MacrokeyData.AppliedButtons.Count > 0 &&
                    info.MacrokeyData.AppliedButtons.Contains(pkey))
                {
                    flag = true;
                }
                
                PkeyPopupSubMenu.PopupEditMenuItem.MenuEnabled = flag;
            }
        }

        public IMenuItem TutorialMenuItem
        {
            get
            {
                if (_tutorialMenuItem == null)
                    _tutorialMenuItem = new MenuItem
                    {
                        MenuName = Resources.Accessory_Tutorial,
                        MenuCommand = OnTutorialClickCommand
                    };
            
                return _tutorialMenuItem;
            }
            set => this.SetProperty(ref _tutorialMenuItem, value);
        }

        public DelegateCommand<string> OnTutorialClickCommand =>
            _tutorialClickCommand ?? (_tutorialClickCommand =
                new DelegateCommand<string>(OnTutorialButtonClick));

        /// <summary>
        /// Opens the tutorial in the full-window region, passing this control's name as LaunchFrom;
        /// also called on first entry when the tutorial is unfinished.
        /// </summary>
        void OnTutorialButtonClick(string obj)
        {
            var dic = new NavigationParameters {{"LaunchFrom", _nativeModel.ControlName}};
            _regionManager.RequestNavigate("EntireRegion", "MacroTutorialControlV3", dic);
        }

        /// <summary>
        /// Tip shown by OnNavigatedTo when the view is returned to from the tutorial and the
        /// tutorial had not been marked finished before.
        /// </summary>
        public IMenuItem TutorialFinishTip
        {
            get
            {
                if (_tutorialFinishTip == null)
                    _tutorialFinishTip = new MenuItem
                    {
                        MenuName = Resources.Text_Tutorilal_YouCanReplayTutorial,
                        MenuCommand = OnTutorialTipClickCommand,
                        MenuVisibility = false,
                        MenuData = Resources.Text_GotIt
                    };
                return _tutorialFinishTip;
            }
            set => this.SetProperty(ref _tutorialFinishTip, value);
        }

        public DelegateCommand<string> OnTutorialTipClickCommand =>
            _tutorialTipClickCommand ?? (_tutorialTipClickCommand =
                new DelegateCommand<string>(OnTutorialTipClick));

        void OnTutorialTipClick(string obj)
        {
            TutorialFinishTip.MenuVisibility = false;
        }

        // Message view
        public IMenuItem WarningMessageItem
        {
            get
            {
                // Popup raised by DoAssignFailedCommand when a macro already holds three buttons;
                // its offsets are overwritten there for each failing tile.
                if (_warningMsgItem == null)
                    _warningMsgItem = new PopupMenuItem
                    {
                        MenuVisibility = false,
                        MenuDescription = Resources.Text_CanAssignThreeButtonPerMacro,
                        MenuConfirmText = Resources.Text_GotIt,
                        MenuCommand = OnWarningMessageClickCommand,
                        MenuName = string.Empty,
                        VerticalOffset = 0,
                        HorizontalOffset = 0,
                        MenuMinWidth = 256,
                        MenuMinHeight = 112
                    };
                 return _warningMsgItem;
            }
            set => this.SetProperty(ref _warningMsgItem, value);
        }

        public DelegateCommand<string> OnWarningMessageClickCommand  =>
            _warningMessageClickCommand ?? (_warningMessageClickCommand =
                new DelegateCommand<string>(OnWarningMessageClick));

        private void OnWarningMessageClick(object obj)
        {
            WarningMessageItem.MenuVisibility = false;
        }

        public bool CanNotApplyFlag
        {
            get => _canNotApplyFlag;
            set => this.SetProperty(ref _canNotApplyFlag, value);
        }

        /// <summary>
        /// Toggled by LoadingStyleChange around each common-button action.
        /// </summary>
        public bool LoadingMaskFlag
        {
            get => _loadingMaskFlag;
            set => this.SetProperty(ref _loadingMaskFlag, value);
        }

        #region Macrokey popup menu
        /// <summary>
        /// Opened by MKeyButtonClick; each of the three submenu commands hides it before navigating
        /// away.
        /// </summary>
        public MenuItem PkeyPopupMenu
        {
            get
            {
                if (_pkeyPopupMenu == null)
                    _pkeyPopupMenu = new MenuItem
                    {
                        MenuVisibility = false
                    };
                return _pkeyPopupMenu;
            }
            set => this.SetProperty(ref _pkeyPopupMenu, value);
        }

        // Macrokey popup submenu
        public AccessoryMacrosKeyPopup PkeyPopupSubMenu
        {
            // The Edit entry starts disabled, and MKeyButtonClick re-evaluates it each time a tile
            // is clicked.
            get
            {
                if (_popupSubMenuItem == null)
                {
                    _popupSubMenuItem = new AccessoryMacrosKeyPopup
                    {
                        PopupNewMenuItem = new MenuItem {MenuName = Resources.Accessory_Tutorial_New, MenuCommand = PopupNewClickCommand},
                        PopupEditMenuItem = new MenuItem {MenuName = Resources.Accessory_Tutorial_Edit, MenuCommand = PopupEditClickCommand, MenuEnabled = false},
                        PopupAssignMenuItem = new MenuItem {MenuName = Resources.Accessory_MacroAssign_Text_Assign, MenuCommand = PopupAssignClickCommand}
                    };
                }
                
                return _popupSubMenuItem;
            }
            set => this.SetProperty(ref _popupSubMenuItem, value);
        }
        private DelegateCommand<string> PopupNewClickCommand =>
            _popupNewClickCommand ?? (_popupNewClickCommand =
                new DelegateCommand<string>(PopupNewButtonClick));

        /// <summary>
        /// Passes a null macro so CreateMacroParameters creates a fresh item with a new Guid; the
        /// clicked tile goes along as Macrokey.
        /// </summary>
        void PopupNewButtonClick(string obj)
        {
            PkeyPopupMenu.MenuVisibility = false;
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(AccessoryMacroPopupSubMenuButton.New, null, PkeyPopupSubMenu.AssignedKey, _macroListAll));
        }

        private DelegateCommand<string> PopupEditClickCommand =>
            _popupEditClickCommand ?? (_popupEditClickCommand =
                new DelegateCommand<string>(PopupEditButtonClick));
        
        /// <summary>
        /// Edits the macro currently shown on the clicked tile, which may be the empty placeholder.
        /// </summary>
        void PopupEditButtonClick(string obj)
        {
            PkeyPopupMenu.MenuVisibility = false;
            var macroItem = PkeyPopupSubMenu.MacrokeyData;
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Edit, macroItem, PkeyPopupSubMenu.AssignedKey, _macroListAll));
        }

        private DelegateCommand<string> PopupAssignClickCommand =>
            _popupAssignClickCommand ?? (_popupAssignClickCommand =
                new DelegateCommand<string>(PopupAssignButtonClick));
        /// <summary>
        /// Opens the assign screen for the tile's current macro, with the full working list so the
        /// target screen can offer every macro.
        /// </summary>
        void PopupAssignButtonClick(string obj)
        {
            PkeyPopupMenu.MenuVisibility = false;
            var macroItem = PkeyPopupSubMenu.MacrokeyData;
            _regionManager.RequestNavigate("EntireRegion", "MacroAssignControl", CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Assign, macroItem, PkeyPopupSubMenu.AssignedKey, _macroListAll));
        }
        #endregion

        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    // The callback receives the action name as a string; the second constructor
                    // argument is passed as false.
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, false);
                }
                return _commonButtonDataContext;
            }
        }

        /// <summary>
        /// Wraps every action in the loading mask. If the string does not parse, actionEnum keeps
        /// the enum's zero value. When no case matches, gaAction stays empty and the tracking calls
        /// still run.
        /// </summary>
        private async Task CommonButtonClick(object param)
        {
            // Mask and wait cursor go up before any device or storage work and come down only
            // after the chosen action has finished.
            await LoadingStyleChange(true);
            var gaAction = string.Empty;
            string action = param as string;
            Enum.TryParse(action, out KeyboardLightingConsts.CommonButtonActions actionEnum);
            switch (actionEnum)
            {
                case KeyboardLightingConsts.CommonButtonActions.Restore:
                    await RestoreToDefaultButtonClick(action);
                    gaAction = GaConstants.ActionResetToDefaultClicked;
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    await DiscardChangeButtonClick(action);
                    gaAction = GaConstants.ActionDiscardClicked;
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    await ApplyButtonClick(action);
                    gaAction = GaConstants.ActionApplyClicked;
                    break;
            }
            await LoadingStyleChange(false);

            // A fresh id per click ties the custom dimension, the tracked event and the App Center
            // line together.
            var trackID = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, GaConstants.Cd19_ModuleName, _nativeModel.GaModuleName);
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, GaConstants.CategoryMouse, gaAction, GaConstants.LabelNA, 0);
            
            VSAppCenterLogger.Instance.SendEvent(VSAppCenterEvents.UIActivityEvent, 
                $"TrackID={trackID}, Category={GaConstants.CategoryMouse}, Action={gaAction}");
        }
        
        /// <summary>
        /// Clears every applied-button record first. On the default profile the whole device is
        /// restored with one command; otherwise each button in KeyConvertTable is reset
        /// individually, and buttons missing from that table are skipped.
        /// </summary>
        private async Task RestoreToDefaultButtonClick(string obj)
        {
            _nativeModel.Storage.AppliedButtonHelper.DeleteAllAppliedButtons();
            _nativeModel.Storage.AppliedButtonHelper.ReloadAppliedTable();
            if (ProfileService.ProfileManager.Instance.CurrentProfile.IsDefault)
            {
                await _nativeModel.HidCommand.RestoreDeviceToDefault();
            }
            else
            {
                foreach (var item in _nativeModel.AllButtonCollection)
                {
                    if (_nativeModel.KeyConvertTable.ContainsKey(item))
                    {
                        await _nativeModel.HidCommand.SetKeyToDefault(_nativeModel.KeyConvertTable[item]);
                    }
                }
            }
            
            // Reloading from storage retakes the snapshot, so Apply and Discard end up disabled
            // after a restore.
            await ModuleOnNavigatedInit();
            // Puts every tile back on the unassigned text style after the reload.
            foreach(var item in MKeyItemCollection)
            {
                item.AssignTextStyle = Application.Current.Resources["MouseMacrokeyNameStyle"] as Style;
            }
            
            // Published after both Restore and Apply so subscribers learn the profile's settings
            // changed.
            OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
        }

        /// <summary>
        /// Reloading from storage replaces both the working list and the snapshot, which drops
        /// every unapplied edit.
        /// </summary>
        private async Task DiscardChangeButtonClick(string obj)
        {
            await ModuleOnNavigatedInit();
        }

        private async Task ApplyButtonClick(string obj)
        {
            // A configuration that leaves no left click or no right click is never written.
            if (CanNotApplyFlag)
                return;

            // Device and storage writes happen only when the lists differ; the event, the snapshot
            // refresh and the button-state update below still run either way.
            if (!CompareAppliedAndCachedSettings())
            {
                await DoAllMacroKeyApply(_macroListAll, _macroListAllBackup);
            }
            OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            // Retaking the snapshot makes the lists equal, so the next line disables Apply and
            // Discard.
            CloneMacroListToOriginal();
            UpdateCommonButtonEnabledStatus();
        }

        public bool WarningViewVisibility { get => _warningViewVisibility; set => this.SetProperty(ref _warningViewVisibility, value); }

        public string WirelessLostConnectionText => Resources.Accessory_MouseDongoLostConnection;

        public CommonConfirmDialogViewModel ConfirmDialogVM
        {
            get
            {
                if (_confirmDialogVM == null)
                {
                    _confirmDialogVM = new CommonConfirmDialogViewModel();
                    _confirmDialogVM.DialogContent.MenuName = Resources.Accessory_MacroListDeleteDescription;
                }
                return _confirmDialogVM;
            }
            set => this.SetProperty(ref _confirmDialogVM, value);
        }

        /// <summary>
        /// Built on first use with the device type and a handler for wireless-status reports only;
        /// events flow once RegisterEvents is called in OnNavigatedTo.
        /// </summary>
        private AccessoryAutoReportHelper InfoHelper
        {
            get
            {
                if (_infoHelper == null)
                {
                    _infoHelper = new AccessoryAutoReportHelper(_nativeModel.Type, new Dictionary<ReportType, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts.ReceiveMsg>
                    {
                            { ReportType.WIRELESS_STATUS, WirelessStatusChange }
                    }, 30);
                }
                return _infoHelper;
            }
        }

        /// <summary>
        /// Registers for system device-change notifications for the lifetime of the instance and
        /// hooks OnActiveChanged to IsActiveChanged.
        /// </summary>
        public BaseViewModel(IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            _regionManager = regionManager;
            _analyticsService = analyticsService;
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            IsActiveChanged += OnActiveChanged;
        }

        /// <summary>
        /// Ignores devices whose Pid is not in PidTable or maps to another type; for this device it
        /// refreshes status and shows the warning when it is neither attached nor wirelessly
        /// connected.
        /// </summary>
        protected virtual async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == _nativeModel.Type)
            {
                await InfoHelper.UpdateDeviceStatus();
                WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
            }
        }

        /// <summary>
        /// Hides the delete confirmation on the calling thread, then sets the warning on the UI
        /// dispatcher; a message that is not a WirelessInfo counts as disconnected.
        /// </summary>
        private void WirelessStatusChange(object sender, object msg)
        {
            ConfirmDialogVM.DialogContent.MenuVisibility = false;
            Application.Current.Dispatcher.BeginInvoke((Action) delegate
                                                                 {
                                                                     var wirelessInfo = msg as WirelessInfo;
                                                                     WarningViewVisibility = wirelessInfo == null || !wirelessInfo.IsConnected;
                                                                 });
        }

        
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance instead of creating a new view model on
            // each navigation.
            return true;
        }

        /// <summary>
        /// Has two paths. With parameters, the view is being returned to from the creator, assign
        /// or tutorial screen and merges the result into the current lists. Without parameters, it
        /// is a fresh entry that reloads everything.
        /// </summary>
        public virtual async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The Contains check keeps repeated navigations from subscribing the handler more than
            // once; OnNavigatedFrom removes it again.
            if (!OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Subscribe(OnReceiveUpdateMacroListEvent);
            }
            
            var parameters = navigationContext.Parameters;
            // Non-empty text from the parameters means another screen navigated back here with
            // data.
            if (!string.IsNullOrEmpty(parameters.ToString()))
            {
                var macroItem = (AccessoryMacroItem)parameters["MacroItem"];
                if (macroItem != null)
                {
                    // Items are matched by Guid, not by reference, because the returned item may
                    // be a different instance.
                    var foundItemIndex = GetMacroItemIndex(_macroListAll, macroItem);

                    Enum.TryParse(parameters["EditType"] as string, out AccessoryMacroPopupSubMenuButton editType);
                    var clonedItem = macroItem.Clone() as AccessoryMacroItem;

                    switch (editType)
                    {
                        case AccessoryMacroPopupSubMenuButton.New:
                            // A new item is added only if its Guid is not already present; the
                            // snapshot gets a clone with no buttons, so the macro body counts as
                            // saved but its button assignments show as pending.
                            if (foundItemIndex == -1)
                            {
                                _macroListAll.Add(macroItem);
                                clonedItem.AppliedButtons.Clear();
                                _macroListAllBackup.Add(clonedItem);                                
                            }
                            break;
                        case AccessoryMacroPopupSubMenuButton.Edit:
                            // The working entry is replaced by the returned item; the snapshot
                            // takes the edited content but keeps its own earlier AppliedButtons,
                            // so afterwards only button-assignment differences make the lists
                            // unequal.
                            if (foundItemIndex >= 0)
                            {
                                _macroListAll[foundItemIndex] = macroItem;

                                var foundItemIndexBackup = GetMacroItemIndex(_macroListAllBackup, macroItem);
                                if (foundItemIndexBackup >= 0)
                                {
                                    clonedItem.AppliedButtons = _macroListAllBackup[foundItemIndexBackup].AppliedButtons;
                                    _macroListAllBackup[foundItemIndexBackup] = clonedItem;
                                }
                            }

                            break;
                    }
                }

                // Rebuilds the list and tiles, then re-derives button enablement and the
                // left/right-click check from the merged data.
                InitialProfileList();
                UpdateCommonButtonEnabledStatus();
                CheckMouseCanAssign();

                // Present only when the view is returned to from the tutorial. The tip appears
                // when the tutorial had not been finished before, and the passed value is then
                // stored as the new finish state.
                bool? Tutorial = (bool?)parameters["Tutorial"];
                if (Tutorial != null)
                {
                    var isFinish = _nativeModel.Storage.GetTutorialFinishState(AccessoryMacroFilter.Mouse);
                    if (!isFinish)
                    {
                        TutorialFinishTip.MenuVisibility = true;
                    }
                    _nativeModel.Storage.SaveTutorialFinishState(AccessoryMacroFilter.Mouse, (bool)Tutorial);
                }
            }
            else
            {
                // Device status is read before report events are registered, so the warning
                // reflects the current connection from the start.
                await InfoHelper.UpdateDeviceStatus();
                InfoHelper.RegisterEvents();
                WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;

                await ModuleOnNavigatedInit();
                // An unfinished tutorial is opened automatically on a fresh entry.
                var isFinish = _nativeModel.Storage.GetTutorialFinishState(AccessoryMacroFilter.Mouse);
                if (!isFinish)
                {
                    OnTutorialButtonClick(string.Empty);
                }
            }
            // GA
            var trackID = Guid.NewGuid().ToString();
            // Each entry, on either path, is tracked as one screen view under a fresh id.
            AnalyticsLocator.AnalyticsService.TrackView(trackID, GaConstants.ScreenNameMacro);

            VSAppCenterLogger.Instance.SendEvent(VSAppCenterEvents.UIActivityEvent,
                $"TrackID={trackID}, ViewData={GaConstants.ScreenNameMacro}");
        }
        
        /// <summary>
        /// Stops wireless reports and the macro-list subscription while the view is away;
        /// OnNavigatedTo restores both on return.
        /// </summary>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            InfoHelper.UnRegisterEvents();

            //unsubcribe
            if (OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Unsubscribe(OnReceiveUpdateMacroListEvent);
            }
        }

        /// <summary>
        /// Closes any open delete confirmation, loads the working list from storage and snapshots
        /// it right away, so freshly loaded data counts as unchanged.
        /// </summary>
        public override async Task ModuleOnNavigatedInit()
        {
            ConfirmDialogVM.DialogContent.MenuVisibility = false;

            _macroListAll = await _nativeModel.Storage.GetAllMacroItemsAsync();
            CloneMacroListToOriginal();
            InitialProfileList();
            UpdateCommonButtonEnabledStatus();
            CheckMouseCanAssign();
        }
        
        /// <summary>
        /// Because this is async void, callers resume once AddOrUpdatePresetAsync yields; the data
        /// fill, the tile update and the button-state refresh at the end run after that await
        /// completes.
        /// </summary>
        private async void InitialProfileList()
        {
            // On the first call the list control is created and its handlers are attached once;
            // later calls reuse it and only refill data.
            if (_thisControl == null)
            {
                _thisControl = _regionManager.Regions["FeatureRegion"].ActiveViews.FirstOrDefault() as FrameworkElement;
                
                // The group name carries the device type as a suffix.
                MacroListControl = new OmenListControlViewModelV2();
                ((MenuItem)MacroListControl.DataList).MenuGroupName = $"MacroListControlDataGroup{_nativeModel.Type}";
                ((OmenListControlViewModel)MacroListControl).BottomButtonClickHandler += OnMacroListBottomButtonClick;
                ((OmenListControlViewModel)MacroListControl).DataClickHandler += OnMacroListDataClick;
                ((OmenListControlViewModel)MacroListControl).DataHoverButtonClickHandler += OnMacroListDataHoverButtonClick;
                ((OmenListControlViewModel)MacroListControl).DataDragHandler += OnMacroListDataDrag;

                AccessoryMacroHelper.ApplyCommonSettings(MacroListControl);
            }

            #region Category
            MacroListControl.AddCategories(AccessoryMacroHelper.CommonCategories);
            #endregion

            // When presets were added to or updated in the working list, the snapshot is retaken
            // so those changes do not show as pending.
            if (await AccessoryMacroHelper.AddOrUpdatePresetAsync(_macroListAll, _nativeModel.Storage, AccessoryType.Mouse))
            {
                CloneMacroListToOriginal();
            }

            #region Data
            foreach (var item in _macroListAll)
            {
                // Every macro is filed under the "All" top-level entry.
                var topLevelMenuData = new ObservableCollection<string>() { "All" };
                var applyItemData = new ObservableCollection<IMenuItem>();
                // An assigned macro gets one sub-entry whose name combines all its assigned
                // buttons; an unassigned one gets none.
                if (item.AppliedButtons.Count > 0)
                {
                    var appliedItem = new MenuItem()
                    {
                        MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_mouse.png",
                        MenuName = AccessoryMacroHelper.CombineAppliedButtonString(item.AppliedButtons.ToList())
                    };
                    applyItemData.Add(appliedItem);
                }

                // Availability depends on the device type, and the result is stored on the item so
                // the list entry uses it.
                item.MenuEnabled = AccessoryMacroHelper.IsAvailableMacroItem(_nativeModel.Type, item);
                var isPreset = item.IsPresetMacro;
                // Presets go under their own category and custom macros under "Custom"; the three
                // trailing flags are true only for custom macros.
                var category = isPreset ? item.PresetCategory : "Custom";
                var data = MacroListControl.AddData(category,
                    item.Name,
                    item.Guid,
                    topLevelMenuData,
                    applyItemData,
                    item.MenuEnabled,
                    item,
                    !isPreset,
                    !isPreset,
                    !isPreset);
                // Favorites are also linked into the Favorite group.
                if (item.IsFavorite)
                {
                    data.IsFavorite = item.IsFavorite;
                    SetFavoriteData(data);
                }
            }
            // Copies the same availability onto snapshot items, so both lists carry the same
            // MenuEnabled value when compared.
            foreach (var item in _macroListAllBackup)
            {
                item.MenuEnabled = AccessoryMacroHelper.IsAvailableMacroItem(_nativeModel.Type, item);
            }
            ((OmenListControlViewModel)MacroListControl).EnableSelecting(false);
            #endregion

            MacroListControl.UpdateCategory();
            UpdatePkeyButtonCollectionData();
            UpdateCommonButtonEnabledStatus();
            CheckMouseCanAssign();
        }

        /// <summary>
        /// Each tile takes the first working macro whose AppliedButtons contains the tile's key
        /// string, or a fresh placeholder when there is none. DoAssignMacroCommand keeps each key
        /// with one macro, so at most one match is expected.
        /// </summary>
        private void UpdatePkeyButtonCollectionData()
        {
            //apply all
            foreach (var macrokey in MKeyItemCollection)
            {                
                var pkey = macrokey.Key.ToString();
                var data = _macroListAll.FirstOrDefault(x => x.AppliedButtons.Contains(pkey));
                
                if (null != data)
                {
                    macrokey.MacrokeyData = data;
                    macrokey.AssignTextStyle = Application.Current.Resources["MouseMacrokeyAssignStyle"] as Style;
                }
                else
                {
                    macrokey.MacrokeyData = AccessoryMacroConsts.EmptyKeyData.Clone() as AccessoryMacroItem;
                    macrokey.AssignTextStyle = Application.Current.Resources["MouseMacrokeyNameStyle"] as Style;
                }
            }
        }

        /// <summary>
        /// Only the Add bottom button acts; it opens the creator with a fresh item and no tile. Any
        /// other or unparsable button name is ignored.
        /// </summary>
        private void OnMacroListBottomButtonClick(MenuItem menuItem)
        {
            Enum.TryParse(menuItem.ToString(), out AccessoryProfileListBottomButtons btnItem);
            switch (btnItem)
            {
                case AccessoryProfileListBottomButtons.Add:
                    _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(AccessoryMacroPopupSubMenuButton.New, null, null, _macroListAll));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clicking a custom macro opens it in the creator, along with the tile now showing it
        /// (matched by Guid) or null if it is unassigned; preset clicks do nothing.
        /// </summary>
        private void OnMacroListDataClick(OmenListDataMenuItem menuItem)
        {
            if (menuItem == null)
                return;

            var macroItem = menuItem.RawData as AccessoryMacroItem;
            if (macroItem.IsPresetMacro)
            {
                return;
            }

            var pkey = MKeyItemCollection.FirstOrDefault(x => x.MacrokeyData?.Guid == macroItem.Guid);
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Edit, macroItem, pkey, _macroListAll));
        }

        /// <summary>
        /// After every hover action, the button state is refreshed. For Delete, this runs as soon
        /// as the dialog opens, and the delete itself refreshes again when confirmed.
        /// </summary>
        private async void OnMacroListDataHoverButtonClick(OmenListDataHoverButton button, OmenListDataMenuItem dataItem)
        {
            switch (button)
            {
                case OmenListDataHoverButton.Rename:
                    await RenameButtonClick(dataItem);
                    break;
                case OmenListDataHoverButton.Duplicate:
                    await DuplicateButtonClick(dataItem);
                    break;
                case OmenListDataHoverButton.Delete:
                    // The callback is replaced each time so it captures this dataItem; only "OK"
                    // deletes, from the list control first and then from data and storage, and any
                    // answer closes the dialog.
                    this.ConfirmDialogVM.CallbackCommand = new DelegateCommand<string>(async (obj) =>
                    {
                        if (obj.Equals("OK"))
                        {
                            MacroListControl.DeleteData(dataItem);
                            await DeleteButtonClick(dataItem);
                        }

                        ConfirmDialogVM.DialogContent.MenuVisibility = false;
                    });
                    ConfirmDialogVM.DialogContent.MenuVisibility = true;
                    break;
                case OmenListDataHoverButton.Favorite:
                    // Favorite-group membership is updated from dataItem.IsFavorite before the
                    // macro's own IsFavorite is toggled and saved.
                    SetFavoriteData(dataItem);
                    await FavoriteButtonClick(dataItem);
                    break;
            }

            UpdateCommonButtonEnabledStatus();
        }

        /// <summary>
        /// During a drag, every tile takes the droppable style, and at the end each tile gets its
        /// own style back. On every event, the pointer is hit-tested against the tiles to highlight
        /// the one under it or assign the macro on drop.
        /// </summary>
        private void OnMacroListDataDrag(DragState state, MouseEventArgs args, OmenListDataMenuItem menuItem)
        {
            switch (state)
            {
                case DragState.End:
                    foreach (var item in MKeyItemCollection)
                    {
                        item.ViewModelDisplayStyle = _nativeModel.AllButtonCollectionStyle[item.Key];
                    }
                    break;
                case DragState.Process:
                    foreach (var item in MKeyItemCollection)
                    {
                        item.ViewModelDisplayStyle = Application.Current.Resources["InfoDropableStyle"] as Style;
                    }
                    break;
            }

            var draggedControl = args.Source as FrameworkElement;
            // Converts the pointer into _thisControl coordinates, the same space as the drop
            // rectangles built below.
            var mousePos = draggedControl.TranslatePoint(args.GetPosition(draggedControl), _thisControl);

            var leftShift = MainModels.Consts.MainGridToMacroKeyCanvasLeftShift;
            var macroKeyContainerControl = ViewFinder.FindParent<FrameworkElement>(draggedControl, "MacroContainer");
            if(macroKeyContainerControl != null)
            {
                // Inside the macro container, the shift grows by half of any width beyond 1200
                // plus 40; for example, an ActualWidth of 1400 adds 100 + 40 = 140 to the base
                // constant.
                leftShift = MainModels.Consts.MainGridToMacroKeyCanvasLeftShift + (macroKeyContainerControl.ActualWidth - 1200) / 2 + 40.0;
            }

            foreach(var item in MKeyItemCollection)
            {
                if(item.MenuVisibility)
                {
                    // MenuRight is subtracted from the shift to get the tile's left edge; for
                    // example, a shift of 900 and MenuRight of 200 give a 112-wide rectangle from
                    // x = 700 to 812.
                    var btnDropRectangle = new Rect(leftShift - item.MenuRight, MainModels.Consts.MainGridToMacroKeyCanvasTopShift + item.MenuTop, item.MenuWidth, item.MenuHeight);
                    var btnDropable = btnDropRectangle.Contains(mousePos);
                    // The hover color shows only while dragging; on End, every tested tile goes
                    // back to the normal brush.
                    var btnDropMouseEntrance = btnDropable && state != DragState.End;
                    item.MenuBackgroundColor = btnDropMouseEntrance ? AccessoryMacroConsts.KeySettingHoverBrush : AccessoryMacroConsts.KeySettingNormalBrush;
                    // The loop stops at the first tile hit on drop, so tiles after it keep their
                    // previous background from this event.
                    if (btnDropable && state == DragState.End)
                    {
                        var btnItemList = (menuItem.RawData as AccessoryMacroItem).AppliedButtons;
                        if (btnItemList.Contains(item.Key.ToString()))
                        {
                            // A drop on a button that the macro already holds changes nothing.
                            break;
                        }
                        else
                        {
                            var args1 = new UpdateMacroListEventArgs();
                            // A macro holds at most three buttons. A fourth raises AssignFailed
                            // for the tile; otherwise the key is appended to the macro's own
                            // AppliedButtons and AssignMacro carries the macro itself.
                            if (btnItemList.Count >= 3)
                            {
                                args1.Command = Commands.AssignFailed;
                                args1.Data = item.Key;
                            }
                            else
                            {
                                btnItemList.Add(item.Key.ToString());
                                args1.Command = Commands.AssignMacro;
                                args1.Data = menuItem.RawData;
                            }
                            // Handled directly through the same handler that serves the pub/sub
                            // event.
                            OnReceiveUpdateMacroListEvent(args1);
                            break;
                        }
                    }
                }
            }

            //Drag
            MacroListControl.DataList.DraggedData.DraggedMargin = new Thickness(mousePos.X - 40, mousePos.Y, 0, 0);
        }

        /// <summary>
        /// Rejects an empty or whitespace name, the default placeholder name, or a name already
        /// used by any working macro, including this one, by restoring the stored name. Otherwise
        /// the new name goes to the tiles showing the macro and to storage.
        /// </summary>
        protected override async Task RenameButtonClick(OmenListDataMenuItem dataItem)
        {
            if (string.IsNullOrEmpty(dataItem.MenuName) ||
                string.IsNullOrWhiteSpace(dataItem.MenuName) ||
                _macroListAll.Any(x => x.Name.Equals(dataItem.MenuName)) || dataItem.MenuName.Equals(Resources.Accessory_MacroAssign_Text_Default))
            {
                dataItem.MenuName = (dataItem.RawData as AccessoryMacroItem).Name;
                return;
            }
            else
            {
                AccessoryMacroItem macroItem = dataItem.RawData as AccessoryMacroItem;
                
                macroItem.Name = dataItem.MenuName;
                //update pkey kv
                foreach (var macroKey in MKeyItemCollection)
                {
                    var pkey = macroKey.Key.ToString();
                    if (macroItem.AppliedButtons.Contains(pkey))
                    {
                        macroKey.MacrokeyData = macroItem;
                    }
                }
                
                var ret = await _nativeModel.Storage.SaveMacroItemAsync(macroItem);
                if (ret)
                {
                    var foundItemIndexBackup = GetMacroItemIndex(_macroListAllBackup, macroItem);
                    if (foundItemIndexBackup >= 0)
                    {
                        // The snapshot name is updated only after a successful save, so a saved
                        // rename never shows as a pending change.
                        _macroListAllBackup[foundItemIndexBackup].Name = macroItem.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a unique name of at most 18 characters by appending "(i)" and trimming the base
        /// from its end. "Mouse" becomes "Mouse(1)", or "Mouse(2)" if that is taken. A 17-character
        /// name plus "(1)" is 20, so its last 2 characters are cut.
        /// </summary>
        private async Task DuplicateButtonClick(OmenListDataMenuItem dataItem)
        {
            AccessoryMacroItem dupMacroItem = (dataItem.RawData as AccessoryMacroItem).Clone() as AccessoryMacroItem;
            string newMacroName = string.Empty;
            int i = 1;
            while (true)
            {
                newMacroName = "(" + i.ToString() + ")";
                int totalLength = dupMacroItem.Name.Length + newMacroName.Length;
                if (totalLength > 18)
                {
                    int tailLength = totalLength - 18;
                    newMacroName = dupMacroItem.Name.Remove(dupMacroItem.Name.Length - tailLength, tailLength) +
                                   newMacroName;
                }
                else
                {
                    newMacroName = dupMacroItem.Name + newMacroName;
                }

                if (!_macroListAll.Any(x => x.Name.Equals(newMacroName)))
                {
                    break;
                }
                i++;
            }

            // The copy gets a new identity, no buttons, no preset category and no favorite flag,
            // so it is a plain custom macro.
            dupMacroItem.Guid = Guid.NewGuid().ToString();
            dupMacroItem.AppliedButtons.Clear();
            dupMacroItem.Name = newMacroName;
            dupMacroItem.PresetCategory = null;
            dupMacroItem.IsFavorite = false;

            // Added to the working list before saving; the snapshot gets a clone only if the save
            // succeeds, so a failed save leaves the copy as a pending change.
            _macroListAll.Add(dupMacroItem);

            var ret = await _nativeModel.Storage.SaveMacroItemAsync(dupMacroItem);
            if (ret)
            {
                _macroListAllBackup.Add(dupMacroItem.Clone() as AccessoryMacroItem);
            }
            _nativeModel.Storage.AppliedButtonHelper.ReloadAppliedTable();
            // The list entry points at the item just appended to the working list, under "Custom",
            // enabled and with no assignment sub-entry.
            MacroListControl.AddData("Custom",
                dupMacroItem.Name,
                dupMacroItem.Guid,
                new ObservableCollection<string>() { "All" },
                null,
                true,
                _macroListAll[_macroListAll.Count - 1],
                true,
                true,
                true);
            MacroListControl.TopButtonCollection[0].MenuChecked = true;
        }

        /// <summary>
        /// Removes the macro from the working list and resets to default, on the device, every
        /// button the applied table links to its Guid for this device type. It then deletes the
        /// macro from storage and drops the snapshot entry only when that succeeds.
        /// </summary>
        private async Task DeleteButtonClick(OmenListDataMenuItem dataItem)
        {
            AccessoryMacroItem currentMacroItem = dataItem.RawData as AccessoryMacroItem;
            _macroListAll.Remove(currentMacroItem);
            _nativeModel.Storage.AppliedButtonHelper.ReloadAppliedTable();

            var pkeysToDelete = _nativeModel.Storage.AppliedButtonHelper.GetAppliedButtonsByGUIDForDevice(currentMacroItem.Guid, _nativeModel.Type, true);
            foreach(var item in pkeysToDelete)
            {
                await _nativeModel.HidCommand.SetKeyToDefault(_nativeModel.KeyConvertTable[item]);
            }
            
            var ret = await _nativeModel.Storage.DeleteMacroItemAsync(currentMacroItem);            
            if (ret)
            {
                var foundItemIndexBackup = GetMacroItemIndex(_macroListAllBackup, currentMacroItem);
                if (foundItemIndexBackup >= 0)
                {
                    _macroListAllBackup.RemoveAt(foundItemIndexBackup);
                }
            }
            UpdatePkeyButtonCollectionData();
            UpdateCommonButtonEnabledStatus();
        }

        /// <summary>
        /// Toggles and saves the favorite flag and mirrors it onto the snapshot after a successful
        /// save, so favorites never count as unapplied changes.
        /// </summary>
        private async Task FavoriteButtonClick(OmenListDataMenuItem dataItem)
        {
            AccessoryMacroItem dataItemMacroItem = dataItem.RawData as AccessoryMacroItem;
            
            dataItemMacroItem.IsFavorite = !dataItemMacroItem.IsFavorite;
            var ret = await _nativeModel.Storage.SaveMacroItemAsync(dataItemMacroItem);
            if (ret)
            {
                var foundItemIndex = GetMacroItemIndex(_macroListAllBackup, dataItemMacroItem);
                if (foundItemIndex >= 0)
                {
                    _macroListAllBackup[foundItemIndex].IsFavorite = dataItemMacroItem.IsFavorite;
                }
            }
        }

        /// <summary>
        /// Looks up the top-level group whose MenuData is "Favorite" and adds or removes the entry
        /// to match its IsFavorite, without adding an entry twice.
        /// </summary>
        private void SetFavoriteData(OmenListDataMenuItem dataItem)
        {
            // add data to favorite top level menu
            var favoriteItem = MacroListControl.DataList.DataCollection.FirstOrDefault(x => x.TopLevelMenuItem.MenuData == "Favorite");

            if (dataItem.IsFavorite)
            {
                if (!favoriteItem.SecondLevelMenuCollection.Contains(dataItem))
                {
                    favoriteItem.SecondLevelMenuCollection.Add(dataItem);
                }
            }
            else
            {
                if (favoriteItem.SecondLevelMenuCollection.Contains(dataItem))
                {
                    favoriteItem.SecondLevelMenuCollection.Remove(dataItem);
                }
            }
        }

        /// <summary>
        /// A null macroItem is replaced by a fresh item with a new Guid and the default multi-key
        /// type. Macrokey and MacroList are added only when given, so receiving screens must handle
        /// their absence.
        /// </summary>
        private NavigationParameters CreateMacroParameters(AccessoryMacroPopupSubMenuButton editType, AccessoryMacroItem macroItem = null, 
            AccessoryMouseMacrosMkey pkey = null , ObservableCollection<AccessoryMacroItem> macroList = null)
        {
            if (null == macroItem)
            {
                macroItem = new AccessoryMacroItem
                {
                    Guid = Guid.NewGuid().ToString(),
                    MultiKeyType = AccessoryMultiKeyType.Default
                };
            }

            var para = new NavigationParameters
            {
                {"KeyMacroStorageModel", _nativeModel.Storage},
                {"LaunchFrom", _nativeModel.ControlName},
                {"MacroItem", macroItem},
                {"SupportMacroModes", MainModels.Consts.SupportModesParameter},
                {"SupportMouseEventRecord", true},
                {"EditType", editType.ToString()},
                {"DeviceType", _nativeModel.Type.ToString()}
            };
            if (pkey != null)
            {
                para.Add("Macrokey", pkey);
            }

            if (macroList != null)
            {
                para.Add("MacroList", macroList);
            }

            return para;
        }

        /// <summary>
        /// Apply and Discard are enabled exactly when the working list differs from the snapshot,
        /// and Reset is always enabled. CheckMouseCanAssign may then turn Apply off again, so it
        /// runs after this.
        /// </summary>
        protected override void UpdateCommonButtonEnabledStatus()
        {
            // update common button enabled status
            var appliedTofCachedSame = CompareAppliedAndCachedSettings();
            CommonButtonDataContext.ApplyButton.MenuEnabled = !appliedTofCachedSame;
            CommonButtonDataContext.DiscardButton.MenuEnabled = !appliedTofCachedSame;
            CommonButtonDataContext.ResetButton.MenuEnabled = true;
        }

        /// <summary>
        /// Compares whole-list JSON, so item order and every serialized field count; the same items
        /// in a different order read as changed.
        /// </summary>
        private bool CompareAppliedAndCachedSettings()
        {
            var main = JsonConvert.SerializeObject(_macroListAll);
            var cache = JsonConvert.SerializeObject(_macroListAllBackup);
            if (main != cache)
                return false;
            return true;
        }
        
        #region macro command
        /// <summary>
        /// Collects tiles that still give a left click and tiles that still give a right click.
        /// This covers the physical left or right button with no macro or the placeholder name, and
        /// any tile mapped to a mouse macro for that button. Remapping the physical left button to
        /// a keyboard macro, with no other tile set to left click, leaves the left list empty and
        /// blocks Apply.
        /// </summary>
        private void CheckMouseCanAssign()
        {
            List<AccessoryMacroPhysicalButton> left = new List<AccessoryMacroPhysicalButton>();
            List<AccessoryMacroPhysicalButton> right = new List<AccessoryMacroPhysicalButton>();

            foreach (var pkey in MKeyItemCollection)
            {
                if (pkey.Key == _nativeModel.MouseLeftButton)
                {
                    // The placeholder name marks a tile with nothing assigned, so that physical
                    // button keeps its native click.
                    if (null == pkey.MacrokeyData || pkey.MacrokeyData.Name.Equals(Resources.Accessory_MacroAssign_Text_Default))
                    {
                        left.Add(pkey.Key);
                        continue;
                    }                        
                }
                if (pkey.Key == _nativeModel.MouseRightButton)
                {
                    if (null == pkey.MacrokeyData || pkey.MacrokeyData.Name.Equals(Resources.Accessory_MacroAssign_Text_Default))
                    {
                        right.Add(pkey.Key);
                        continue;
                    }                        
                }

                if (pkey.MacrokeyData != null)
                {
                    if (pkey.MacrokeyData.MacroType == AccessoryMacroType.Mouse)
                    {
                        if (pkey.MacrokeyData.MouseAction == AccessoryMouseDefineTable.MouseLeftButton)
                        {
                            left.Add(pkey.Key);
                            continue;
                        }
                        else if (pkey.MacrokeyData.MouseAction == AccessoryMouseDefineTable.MouseRightButton)
                        {
                            right.Add(pkey.Key);
                            continue;
                        }
                    }
                }
            }

            CanNotApplyFlag = left.Count == 0 || right.Count == 0;

            // This only ever turns Apply off; turning it on is left to
            // UpdateCommonButtonEnabledStatus.
            if (CommonButtonDataContext.ApplyButton.MenuEnabled && CanNotApplyFlag)
            {
                CommonButtonDataContext.ApplyButton.MenuEnabled = false;
            }
        }

        private void CloneMacroListToOriginal()
        {
            // Replaces the snapshot with a clone of the working list; every later dirty check
            // compares against this copy.
            _macroListAllBackup = Utility.JsonClone(_macroListAll);
        }

        #endregion
        #region Event handler
        /// <summary>
        /// Works in three passes. First, every macro with buttons is written to the device, and
        /// every working macro is saved. Second, snapshot macros whose Guid is gone from the
        /// working list are deleted from storage. Third, every mapped button that no macro claims
        /// is reset to default and its applied record removed. On the default profile, all mapped
        /// buttons are then stored to flash.
        /// </summary>
        private async Task DoAllMacroKeyApply(ObservableCollection<AccessoryMacroItem> list, ObservableCollection<AccessoryMacroItem> originalList)
        {
            List<string> combinedButtons = new List<string>();

            foreach (var item in list)
            {
                if (item.AppliedButtons != null && item.AppliedButtons.Count > 0)
                {
                    foreach (var button in item.AppliedButtons)
                    {
                        combinedButtons.Add(button);
                    }

                    await _nativeModel.HidCommand.WriteAsync(item);
                }

                // Saves every working macro, including ones with no buttons, with the extra flag
                // set to true.
                await _nativeModel.Storage.SaveMacroItemAsync(item, true);
            }

            foreach (var item in originalList)
            {
                // Guids are compared as strings; a snapshot macro still in the working list is
                // kept.
                if (list.Any(x => x.Guid.ToString().Equals(item.Guid)))
                    continue;

                await _nativeModel.Storage.DeleteMacroItemAsync(item);
            }

            foreach (var item in _nativeModel.AllButtonCollection)
            {
                var combinedButton = item.ToString();
                // A button counts as claimed when its string form matches any button collected in
                // the first pass.
                if (combinedButtons.Any(x => x.Equals(combinedButton)))
                    continue;

                if (_nativeModel.KeyConvertTable.ContainsKey(item))
                {
                    await _nativeModel.HidCommand.SetKeyToDefault(_nativeModel.KeyConvertTable[item]);
                    _nativeModel.Storage.AppliedButtonHelper.DeleteAppliedButton(item);
                }
            }
            _nativeModel.Storage.AppliedButtonHelper.ReloadAppliedTable();
            // if profile is default, store macros to flash
            if (ProfileService.ProfileManager.Instance.CurrentProfile.IsDefault)
            {
                foreach (var item in _nativeModel.AllButtonCollection)
                {
                    if (_nativeModel.KeyConvertTable.ContainsKey(item))
                    {
                        await _nativeModel.HidCommand.StoreMacroToFlash(_nativeModel.KeyConvertTable[item]);
                    }
                }
            }
        }
        
        /// <summary>
        /// AssignMacro and AssignDefault change the working list and then rebuild the list, tiles
        /// and button state; AssignFailed only shows the warning popup.
        /// </summary>
        private async void OnReceiveUpdateMacroListEvent(UpdateMacroListEventArgs eventArgs)
        {
            switch (eventArgs.Command)
            {
                case Commands.AssignMacro:
                    await DoAssignMacroCommand(eventArgs.Data as AccessoryMacroItem);
                    InitialProfileList();                    
                    UpdateCommonButtonEnabledStatus();
                    CheckMouseCanAssign();
                    break;
                case Commands.AssignDefault:
                    DoAssignDefaultCommand((AccessoryMacroPhysicalButton)eventArgs.Data);
                    InitialProfileList();                    
                    UpdateCommonButtonEnabledStatus();
                    CheckMouseCanAssign();
                    break;
                case Commands.AssignFailed:
                    DoAssignFailedCommand((AccessoryMacroPhysicalButton)eventArgs.Data);                    
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enforces one macro per button by removing this macro's buttons from every other macro,
        /// and does nothing when it has no buttons. An unknown macro is added, with a button-less
        /// clone added to the snapshot. A known one whose JSON differs from the working entry is
        /// rewritten on each button the applied table already lists for its Guid.
        /// </summary>
        private async Task DoAssignMacroCommand(AccessoryMacroItem macroItem)
        {
            if (macroItem.AppliedButtons == null || macroItem.AppliedButtons.Count == 0 || _macroListAll == null)
                return;

            //remove item in all of the other macroitem
            foreach (var item1 in _macroListAll)
            {
                if (item1.Guid != macroItem.Guid)
                {
                    foreach (var item2 in macroItem.AppliedButtons)
                    {
                        item1.AppliedButtons.Remove(item2);
                    }
                }
            }

            var foundItemIndex = GetMacroItemIndex(_macroListAll, macroItem);
            if (foundItemIndex == -1)
            {
                _macroListAll.Add(macroItem);
                var clonedItem = macroItem.Clone() as AccessoryMacroItem;
                clonedItem.AppliedButtons.Clear();
                _macroListAllBackup.Add(clonedItem);
            }
            else
            {
                var aa = JsonConvert.SerializeObject(_macroListAll[foundItemIndex]);
                var bb = JsonConvert.SerializeObject(macroItem);

                if (aa != bb)
                {
                    var ss = _nativeModel.Storage.AppliedButtonHelper.GetAppliedButtonsByGUIDForDevice(macroItem.Guid, _nativeModel.Type, true);
                    foreach (var pkey in ss)
                    {
                        await _nativeModel.HidCommand.WriteAsync(macroItem, pkey);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the key from every macro, so the tile shows the placeholder once the list is
        /// rebuilt.
        /// </summary>
        private void DoAssignDefaultCommand(AccessoryMacroPhysicalButton key)
        {
            foreach (var item in _macroListAll)
            {
                item.AppliedButtons.Remove(key.ToString());
            }
        }

        /// <summary>
        /// Places the warning relative to the tile. For a tile at X = 200 and Y = 300, the
        /// horizontal offset is -200 - 112 - 72 = -384 and the vertical offset is 300 - 112 = 188.
        /// </summary>
        private void DoAssignFailedCommand(AccessoryMacroPhysicalButton pkey)
        {
            var horizontalOffset =
                -_nativeModel.AllButtonCollectionPos[pkey].X - 112 - 72;
            var verticalOffset = _nativeModel.AllButtonCollectionPos[pkey].Y - 112;
            // Popup properties are set through the UI dispatcher, so this can be reached from a
            // non-UI thread.
            Application.Current.Dispatcher.BeginInvoke((Action) delegate
            {
                    (WarningMessageItem as PopupMenuItem).HorizontalOffset = horizontalOffset;
                    (WarningMessageItem as PopupMenuItem).VerticalOffset = verticalOffset;
                    WarningMessageItem.MenuVisibility = true;
            });
        }
        #endregion
        
        /// <summary>
        /// Shows or hides the mask and wait cursor, then yields for 50 ms before the caller
        /// continues.
        /// </summary>
        private async Task LoadingStyleChange(bool isLoading)
        {
            LoadingMaskFlag = isLoading;
            Mouse.OverrideCursor = isLoading ? Cursors.Wait : null;
            await Task.Delay(50);
        }
        
        /// <summary>
        /// Linear search by Guid that returns the first matching index, or -1 when the Guid is
        /// absent.
        /// </summary>
        private int GetMacroItemIndex(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            for (int i = 0; i < macroList.Count; i++)
            {
                if (macroList[i].Guid == macroItem.Guid)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
