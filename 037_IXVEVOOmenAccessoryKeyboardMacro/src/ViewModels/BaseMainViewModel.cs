/*
 * Drives the keyboard macro screen by keeping two copies of the macro list, a live one
 * (macroListAll) and a snapshot (macroListAllBackup), together with one on-screen entry per
 * physical macro key. Entering the view with no navigation parameters reloads both lists from
 * storage, refreshes device connection state and fills the macro list control. Coming back from
 * the creator or tutorial merges the returned macro into both lists. Drag-and-drop, the key popup
 * and the list's hover buttons change the live list. Apply writes the differences to the device
 * and re-snapshots, and Discard or Reset reload from storage. The Apply and Discard buttons are
 * enabled only while the live list differs from the snapshot or the Omen key option differs from
 * its cached value.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.ViewModels
{
    public class BaseMainViewModel : BaseMacroViewModel, INavigationAware
    {
        /// <summary>
        /// Built on first use and reused afterwards. It is created for this model's device type and
        /// routes wireless reports to WirelessStatusChange, so _model must already be set when any
        /// navigation or device event first touches it.
        /// </summary>
        private AccessoryAutoReportHelper InfoHelper
        {
            get
            {
                if (_infoHelper == null)
                {
                    _infoHelper = new AccessoryAutoReportHelper(_model.Type,
                        new Dictionary<ReportType, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts.ReceiveMsg>
                            { { ReportType.Wireless, WirelessStatusChange } },
                        30);
                }

                return _infoHelper;
            }
        }

        private AccessoryAutoReportHelper _infoHelper;

        public IMenuItem WarningMessageItem
        {
            get => _warningMsgItem;
            set => SetProperty(ref _warningMsgItem, value);
        }

        private IMenuItem _warningMsgItem;

        public bool LoadingMaskFlag
        {
            get => _loadingMaskFlag;
            set => SetProperty(ref _loadingMaskFlag, value);
        }

        private bool _loadingMaskFlag;

        public bool WirelessLostViewVisibility
        {
            get => _wirelessLostViewVisibility;
            set => SetProperty(ref _wirelessLostViewVisibility, value);
        }

        /// <summary>
        /// Text for the overlay that WirelessLostViewVisibility shows or hides.
        /// </summary>
        public string WirelessLostConnectionText => Core.UI.Common.Properties.Resources.Accessory_KeyboardDongleLostConnection;

        private bool _wirelessLostViewVisibility;

        /// <summary>
        /// Built lazily with the delete description as its text. OnMacroListDataHoverButtonClick
        /// replaces its callback each time a delete is requested, so only the latest pending delete
        /// is ever confirmed.
        /// </summary>
        public CommonConfirmDialogViewModel ConfirmDialogVM
        {
            get
            {
                if (_confirmDialogVM == null)
                {
                    _confirmDialogVM = new CommonConfirmDialogViewModel();
                    _confirmDialogVM.DialogContent.MenuName = Core.UI.Common.Properties.Resources.Accessory_MacroListDeleteDescription;
                }
                return _confirmDialogVM;
            }
            set => SetProperty(ref _confirmDialogVM, value);
        }

        private CommonConfirmDialogViewModel _confirmDialogVM;

        public IMenuItem TutorialMenuItem
        {
            get => _tutorialMenuItem;
            set => SetProperty(ref _tutorialMenuItem, value);
        }

        public IMenuItem TutorialFinishTip
        {
            get => _tutorialFinishTip;
            set => SetProperty(ref _tutorialFinishTip, value);
        }

        public DelegateCommand<string> OnTutorialClickCommand =>
            _tutorialClickCommand ??= new DelegateCommand<string>(OnTutorialButtonClick);

        public DelegateCommand<string> OnTutorialTipClickCommand =>
            _tutorialTipClickCommand ??= new DelegateCommand<string>(OnTutorialTipClick);

        private IMenuItem _tutorialMenuItem;
        private IMenuItem _tutorialFinishTip;
        private DelegateCommand<string> _tutorialClickCommand;
        private DelegateCommand<string> _tutorialTipClickCommand;

        public CommonActionButtonViewModel CommonActionButton
        {
            get => _commonActionButton;
            set => SetProperty(ref _commonActionButton, value);
        }

        private CommonActionButtonViewModel _commonActionButton;

        private FrameworkElement _thisControl;

        /// <summary>
        /// Live macro list that the UI edits; each item's AppliedButtons holds the names of the
        /// keys it is assigned to.
        /// </summary>
        private ObservableCollection<AccessoryMacroItem> macroListAll;
        /// <summary>
        /// Snapshot of the last loaded or applied state. It is compared against macroListAll to
        /// decide whether Apply and Discard are enabled and what DoAllMacroKeyApply has to write.
        /// </summary>
        private ObservableCollection<AccessoryMacroItem> macroListAllBackup;

        private DelegateCommand<object> PkeyButtonClickCommand =>
            _pkeyButtonClickCommand ??= new DelegateCommand<object>(PkeyButtonClick);

        public ObservableCollection<AccessoryKeyboardMacrosPkey> PkeyButtonCollection
        {
            get => _pkeyButtonCollection;
            set => SetProperty(ref _pkeyButtonCollection, value);
        }

        public MenuItem PkeyPopupMenu
        {
            get => _pkeyPopupMenu;
            set => SetProperty(ref _pkeyPopupMenu, value);
        }

        public AccessoryMacrosKeyPopup PkeyPopupSubMenu
        {
            get => _popupSubMenuItem;
            set => SetProperty(ref _popupSubMenuItem, value);
        }

        private DelegateCommand<string> PopupMenuButtonClickCommand =>
            _popupMenuButtonClickCommand ??= new DelegateCommand<string>(PopupMenuButtonClick);

        public DelegateCommand<string> WarningMessageClickCommand =>
            _warningMessageClickCommand ??= new DelegateCommand<string>(WarningMessageClick);

        /// <summary>
        /// Used for every navigation this view model starts and to find the active view in
        /// "FeatureRegion"; it is not assigned in this class.
        /// </summary>
        protected IRegionManager _regionManager;

        private ObservableCollection<AccessoryKeyboardMacrosPkey> _pkeyButtonCollection;
        private AccessoryMacrosKeyPopup _popupSubMenuItem;
        private MenuItem _pkeyPopupMenu;
        private DelegateCommand<object> _pkeyButtonClickCommand;
        private DelegateCommand<string> _popupMenuButtonClickCommand;
        private DelegateCommand<string> _warningMessageClickCommand;

        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Device model supplying the storage, the HID commands, key layout data and device type.
        /// Nearly every method reads it, so it has to be set before Initialize runs.
        /// </summary>
        protected AccessoryKeyboardMacrosV3ControlModel _model;

        public BaseMainViewModel(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
            // OnActiveChanged itself is not part of this class.
            IsActiveChanged += OnActiveChanged;
        }

        /// <summary>
        /// Repositions each key's setting box when the view is resized. Half of the extra width
        /// beyond 1000 is added, and each later key shifts by KeySettingWidth plus 8. Example:
        /// width 1200 and KeySettingWidth 100 give MenuLeft 560 for key 0 and 668 for key 1. Height
        /// 576 gives MenuTop 263, and height 676 gives 313.
        /// </summary>
        public void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            for (var i = 0; i < PkeyButtonCollection.Count; i++)
            {
                var item = PkeyButtonCollection[i];
                item.PkeySettingMenuItem.MenuLeft = (e.NewSize.Width - 1000d) / 2d + 460d + i * (_model.ButtonStyleData.KeySettingWidth + 8d);
                item.PkeySettingMenuItem.MenuTop = (e.NewSize.Height - 576d) / 2d + 263d;
            }
        }

        /// <summary>
        /// Builds the popup, warning, tutorial, action-button and key-entry objects and then hooks
        /// device-change and module events. It must run before OnNavigatedTo, because
        /// UpdateCommonButtonEnabledStatus and InitialProfileList use CommonActionButton and
        /// PkeyButtonCollection without null checks.
        /// </summary>
        public virtual void Initialize()
        {
            PkeyPopupMenu = GetDefaultPopupMenuItem();
            PkeyPopupSubMenu = GetPkeyPopupSubMenuItem();
            WarningMessageItem = GetWarningMessageItem();
            TutorialMenuItem = GetTutorialMenuItem();
            TutorialFinishTip = GetTutorialFinishTip();
            CommonActionButton = GetCommonActionButton(CommonButtonClick);
            PkeyButtonCollection = GetPkeyButtonCollection();
            // Device plug events reach DeviceChangeEventHandler, which ignores devices whose PID
            // does not map to this model's type.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            OmenPubSubEventBase<AccessoryKeyboardMacrosV3Event, EventData>.Instance.Subscribe(OnEventDataCallback);
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation to the view, so
            // the lists and subscriptions survive round trips to the creator.
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Balances the RegisterEvents call made on a parameterless entry, so wireless reports
            // stop while the view is away.
            InfoHelper.UnRegisterEvents();
        }

        public virtual async void OnNavigatedTo(NavigationContext navigationContext)
        {
            var parameters = navigationContext.Parameters;
            // The Contains check keeps repeated navigations from subscribing the handler more than
            // once, which would otherwise run every assignment several times.
            if (!OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance
                    .Subscribe(OnReceiveUpdateMacroListEvent);
            }

            // A non-empty parameter string means the view was reached with results, such as
            // MacroItem, EditType or Tutorial. That branch merges them into the lists already in
            // memory and does not reload from storage.
            if (!string.IsNullOrEmpty(parameters.ToString()))
            {
                if (parameters["MacroItem"] is AccessoryMacroItem s)
                {
                    var index = GetMacroItemIndex(macroListAll, s);
                    // If EditType is missing or does not parse, isEdit keeps the enum's default
                    // value and the switch may do nothing.
                    Enum.TryParse(parameters["EditType"] as string, out AccessoryMacroPopupSubMenuButton isEdit);

                    // The clone is what goes into the snapshot, so the live and backup entries are
                    // separate objects.
                    var toBeSaved = s.Clone() as AccessoryMacroItem;

                    switch (isEdit)
                    {
                        case AccessoryMacroPopupSubMenuButton.New:
                            // Duplicates (by Guid) are ignored. The live copy keeps its applied
                            // keys while the snapshot copy has none, so the new assignment shows
                            // up as unapplied until Apply writes it.
                            if (index == -1)
                            {
                                macroListAll.Add(s);
                                toBeSaved.AppliedButtons.Clear();
                                macroListAllBackup.Add(toBeSaved);
                            }

                            break;
                        case AccessoryMacroPopupSubMenuButton.Edit:
                            if (index >= 0)
                            {
                                macroListAll[index] = s;
                                var indexBackup = GetMacroItemIndex(macroListAllBackup, s);
                                if (indexBackup >= 0)
                                {
                                    // The snapshot keeps the key assignment it already had, so any
                                    // key change made in the editor stays visible as a difference
                                    // between the two lists.
                                    toBeSaved.AppliedButtons = macroListAllBackup[indexBackup].AppliedButtons;
                                    macroListAllBackup[indexBackup] = toBeSaved;
                                }
                            }

                            break;
                    }
                }

                // Rebuilds the list control and key labels from the merged lists and then
                // re-evaluates Apply/Discard.
                await InitialProfileList();
                UpdateCommonButtonEnabledStatus();
                if (parameters["Tutorial"] is bool tutorialFlag)
                {
                    // The "you can replay the tutorial" tip is shown only while the tutorial is
                    // not yet recorded as finished. The flag is then saved, so on later returns
                    // the tip stays hidden once the flag has been saved as true.
                    if (!_model.Storage.GetTutorialFinishState(AccessoryMacroFilter.Keyboard))
                    {
                        TutorialFinishTip.MenuVisibility = true;
                    }

                    _model.Storage.SaveTutorialFinishState(AccessoryMacroFilter.Keyboard, tutorialFlag);
                }
            }
            else
            {
                // Fresh entry: it queries the connection state first so the lost-connection
                // overlay is correct before the list loads, then starts listening for wireless
                // reports.
                await InfoHelper.UpdateDeviceStatus();
                InfoHelper.RegisterEvents();
                WirelessLostViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
                await ModuleOnNavigatedInit();

                // The first visit redirects straight into the tutorial until it has been finished
                // once.
                if (!_model.Storage.GetTutorialFinishState(AccessoryMacroFilter.Keyboard))
                {
                    OnTutorialButtonClick(string.Empty);
                }
            }

            // The same Guid tags both the analytics view and the AppCenter event so the two
            // records can be matched.
            var guid = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackView(guid, GaConstants.ScreenNameMacro);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "TrackID=" + guid + ", " +
                "ViewData=" + GaConstants.ScreenNameMacro);
        }

        /// <summary>
        /// Full reload from storage, shared by fresh navigation, Discard and Reset. Re-snapshotting
        /// right after loading makes the two lists equal, so Apply and Discard start disabled.
        /// </summary>
        public override async Task ModuleOnNavigatedInit()
        {
            // Any delete confirmation left open is dropped, because the item it referred to may no
            // longer exist after the reload.
            ConfirmDialogVM.DialogContent.MenuVisibility = false;

            macroListAll = await _model.Storage.GetAllMacroItemsAsync(); 
            CloneMacroListToOriginal();

            await InitialProfileList();
            UpdateCommonButtonEnabledStatus();
        }

        private IMenuItem GetTutorialMenuItem()
        {
            return new MenuItem
            {
                MenuName = Core.UI.Common.Properties.Resources.Accessory_Tutorial,
                MenuCommand = OnTutorialClickCommand
            };
        }

        private IMenuItem GetTutorialFinishTip()
        {
            return new MenuItem
            {
                MenuName = Core.UI.Common.Properties.Resources.Text_Tutorilal_YouCanReplayTutorial,
                MenuCommand = OnTutorialTipClickCommand,
                MenuVisibility = false,
                MenuData = Core.UI.Common.Properties.Resources.Text_GotIt,
            };
        }

        /// <summary>
        /// Apply and Discard start disabled and Reset enabled. Only Apply and Discard are toggled
        /// later by UpdateCommonButtonEnabledStatus.
        /// </summary>
        private CommonActionButtonViewModel GetCommonActionButton(CommonActionButtonViewModel.ButtonClickEvent callback)
        {
            return new CommonActionButtonViewModel(callback, false)
            {
                ApplyButton = { MenuEnabled = false },
                DiscardButton = { MenuEnabled = false },
                ResetButton = { MenuEnabled = true }
            };
        }

        /// <summary>
        /// Fills the macro list control from macroListAll and refreshes the key labels. The control
        /// itself and its handlers are created only on the first call, keyed on _thisControl, so
        /// repeated calls do not attach duplicate handlers.
        /// </summary>
        public async Task InitialProfileList()
        {
            if (_thisControl == null)
            {
                // The active view is later used as the coordinate space for drag hit tests.
                _thisControl = _regionManager.Regions["FeatureRegion"].ActiveViews.FirstOrDefault() as FrameworkElement;

                MacroListControl = new OmenListControlViewModelV2();
                MacroListControl.DataList.MenuGroupName = $"MacroListControlDataGroup{_model.Type}";
                MacroListControl.BottomButtonClickHandler += OnMacroListBottomButtonClick;
                MacroListControl.DataClickHandler += OnMacroListDataClick;
                MacroListControl.DataHoverButtonClickHandler += OnMacroListDataHoverButtonClick;
                MacroListControl.DataDragHandler += OnMacroListDataDrag;

                AccessoryMacroHelper.ApplyCommonSettings(MacroListControl);
            }

            // A copy is made so that removing the keyboard-actions category for Spektra_G3 does
            // not alter the shared CommonCategories dictionary.
            var categories = new Dictionary<string, string>(AccessoryMacroHelper.CommonCategories);
            if (Core.Model.Device.Models.AccessoryEnums.AccessoryType.Spektra_G3 == _model.Type)
            {
                categories.Remove(Core.UI.Common.Properties.Resources.Text_Category_Keyboard_Actions);
            }

            MacroListControl.AddCategories(categories);

            // When preset macros were added or changed, the snapshot is retaken so that these
            // changes do not count as unapplied user edits.
            if (await _model.AddOrUpdatePresetAsync(macroListAll))
            {
                CloneMacroListToOriginal();
            }

            foreach (var data in macroListAll)
            {
                // Every item is tagged with the All filter. Items assigned to keys also get a
                // third-level entry that lists those keys in one string.
                var topLevelTag = new ObservableCollection<string> { AccessoryMacroFilter.All.ToString() };
                var thirdNames = new ObservableCollection<IMenuItem>();
                if (data.AppliedButtons.Count > 0)
                {
                    var thirdMenu = new MenuItem
                    {
                        MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_keyboard.png",
                        MenuName = AccessoryMacroHelper.CombineAppliedButtonString(data.AppliedButtons.ToList())
                    };
                    thirdNames.Add(thirdMenu);
                }

                // Availability depends on the device type, so a macro the device cannot run is
                // shown disabled.
                data.MenuEnabled = AccessoryMacroHelper.IsAvailableMacroItem(_model.Type, data);

                var isPreset = data.IsPresetMacro;
                // Presets are grouped under their own PresetCategory and user macros under Custom.
                // The last three flags are true only for user macros.
                var secondLevelTag = isPreset ? data.PresetCategory : AccessoryMacroCategory.Custom.ToString();
                var dataItem = MacroListControl.AddData(secondLevelTag, data.Name, data.Guid,
                    topLevelTag, thirdNames, data.MenuEnabled, data, !isPreset, !isPreset, !isPreset);
                if (data.IsFavorite)
                {
                    dataItem.IsFavorite = data.IsFavorite;
                    SetFavoriteData(dataItem);
                }
            }

            // The snapshot's availability flags are recomputed the same way, keeping this field in
            // step with the live list.
            foreach (var data in macroListAllBackup)
            {
                data.MenuEnabled = AccessoryMacroHelper.IsAvailableMacroItem(_model.Type, data);
            }

            MacroListControl.EnableSelecting(false);
            MacroListControl.UpdateCategory();
            // Key labels depend on AppliedButtons, so they are refreshed after the list is
            // rebuilt.
            UpdatePkeyButtonCollectionData();
        }
        
        /// <summary>
        /// Adds the item to or removes it from the Favorite group, based on the list item's own
        /// IsFavorite flag. The Contains checks make repeated calls harmless.
        /// </summary>
        private void SetFavoriteData(OmenListDataMenuItem dataItem)
        {
            var favoriteParentMenu = MacroListControl.DataList.DataCollection
                .Where(x => x.TopLevelMenuItem.MenuData == AccessoryMacroCategory.Favorite.ToString()).FirstOrDefault();

            if (dataItem.IsFavorite)
            {
                if (!favoriteParentMenu.SecondLevelMenuCollection.Contains(dataItem))
                {
                    favoriteParentMenu.SecondLevelMenuCollection.Add(dataItem);
                }
            }
            else
            {
                if (favoriteParentMenu.SecondLevelMenuCollection.Contains(dataItem))
                {
                    favoriteParentMenu.SecondLevelMenuCollection.Remove(dataItem);
                }
            }
        }

        /// <summary>
        /// Each key shows the first macro in macroListAll whose AppliedButtons contains that key's
        /// name. A key with no macro gets the default label and its own clone of the empty
        /// placeholder, so edits to one key's data do not leak into another's.
        /// </summary>
        private void UpdatePkeyButtonCollectionData()
        {
            //  Update for current PkeyButtonCollection
            foreach (var item in PkeyButtonCollection)
            {
                var pkey = item.Key.ToString();
                var appliedMacro = macroListAll.Where(x => x.AppliedButtons.Contains(pkey)).FirstOrDefault();
                if (appliedMacro != null)
                {
                    item.MacrokeyData = appliedMacro;
                    item.PkeySettingMenuItem.MenuName = appliedMacro.Name;
                    item.PkeySettingMenuItem.AssignTextStyle = Consts.PkeyAssignTextStyle;
                }
                else
                {
                    item.PkeySettingMenuItem.MenuName = Core.UI.Common.Properties.Resources.Accessory_MacroAssign_Text_Default;
                    item.PkeySettingMenuItem.AssignTextStyle = Consts.PkeyUnassignTextStyle;
                    item.MacrokeyData = AccessoryMacroConsts.EmptyKeyData.Clone() as AccessoryMacroItem;
                }
            }
        }
        
        /// <summary>
        /// Creates one key entry per button in AllButtonCollection. Positions come from
        /// AllButtonCollectionPos and names from AllButtonCollectionShowName, so each button must
        /// have an entry in both dictionaries. The setting box starts hidden and only appears while
        /// a macro is being dragged.
        /// </summary>
        private ObservableCollection<AccessoryKeyboardMacrosPkey> GetPkeyButtonCollection()
        {
            var collection = new ObservableCollection<AccessoryKeyboardMacrosPkey>();

            foreach (var button in _model.AllButtonCollection)
            {
                collection.Add(new AccessoryKeyboardMacrosPkey(_analyticsService)
                {
                    PkeyButtonMenuItem = new PkeyMenuItem
                    {
                        MenuName = _model.AllButtonCollectionShowName[button],
                        MenuWidth = _model.ButtonStyleData.KeyAssignTextWidth,
                        MenuLeft = _model.AllButtonCollectionPos[button].KeyButtonPos.X,
                        MenuTop = _model.AllButtonCollectionPos[button].KeyButtonPos.Y,
                        MenuLineStartPos = _model.AllButtonCollectionPos[button].KeyLineStartPos,
                        MenuLineEndPos = _model.AllButtonCollectionPos[button].KeyButtonEndPos,
                        MenuVisibility = true,
                        MenuPkeyCommand = PkeyButtonClickCommand,
                        MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeyButtonStyleV2"] as Style
                    },
                    PkeySettingMenuItem = new PkeyMenuItem
                    {
                        MenuName = Core.UI.Common.Properties.Resources.Accessory_MacroAssign_Text_Default,
                        MenuLeft = _model.AllButtonCollectionPos[button].KeySettingPos.X,
                        MenuTop = _model.AllButtonCollectionPos[button].KeySettingPos.Y,
                        MenuLineStartPos = _model.AllButtonCollectionPos[button].KeyLineStartPos,
                        MenuLineEndPos = _model.AllButtonCollectionPos[button].KeySettingEndPos,
                        MenuVisibility = false,
                        MenuPkeyCommand = null,
                        MenuBackgroundColor = _model.ButtonStyleData.KeySettingNormalBrush,
                        MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeySettingStyleV2"] as Style,
                        AssignTextStyle = Consts.PkeyUnassignTextStyle
                    },
                    PkeyPopupMenuItem = new PkeyMenuItem
                    {
                        MenuLeft = _model.AllButtonCollectionPos[button].KeyPopupTop
                    },
                    Key = button
                });
            }

            return collection;
        }

        /// <summary>
        /// Linear search by Guid that returns the first match, or -1 when the list has no item with
        /// that Guid. Object identity is not compared, so clones and JSON copies match their
        /// originals.
        /// </summary>
        private int GetMacroItemIndex(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            int index = -1;

            for (int i = 0; i < macroList.Count; i++)
            {
                if (macroList[i].Guid == macroItem.Guid)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Edit starts disabled; PkeyButtonClick enables it only for a key that holds a user macro.
        /// </summary>
        private AccessoryMacrosKeyPopup GetPkeyPopupSubMenuItem()
        {
            return new AccessoryMacrosKeyPopup
            {
                PopupNewMenuItem = new MenuItem
                {
                    MenuName = Core.UI.Common.Properties.Resources.Accessory_Tutorial_New,
                    MenuData = AccessoryMacroPopupSubMenuButton.New.ToString(),
                    MenuCommand = PopupMenuButtonClickCommand
                },
                PopupEditMenuItem = new MenuItem
                {
                    MenuName = Core.UI.Common.Properties.Resources.Accessory_Tutorial_Edit,
                    MenuData = AccessoryMacroPopupSubMenuButton.Edit.ToString(),
                    MenuCommand = PopupMenuButtonClickCommand,
                    MenuEnabled = false
                },
                PopupAssignMenuItem = new MenuItem
                {
                    MenuName = Core.UI.Common.Properties.Resources.Accessory_MacroAssign_Text_Assign,
                    MenuData = AccessoryMacroPopupSubMenuButton.Assign.ToString(),
                    MenuCommand = PopupMenuButtonClickCommand,
                }
            };
        }

        /// <summary>
        /// MenuData is left unset here; DoAssignFailedCommand fills it with a per-key position
        /// offset before showing the warning.
        /// </summary>
        private IMenuItem GetWarningMessageItem()
        {
            return new PopupMenuItem()
            {
                MenuVisibility = false,
                MenuDescription = Core.UI.Common.Properties.Resources.Text_CanAssignThreeButtonPerMacro,
                MenuConfirmText = Core.UI.Common.Properties.Resources.Text_GotIt,
                MenuCommand = WarningMessageClickCommand,
                MenuName = string.Empty
            };
        }

        private void OnTutorialButtonClick(string obj)
        {
            var paramsMacro = new NavigationParameters();
            paramsMacro.Add("LaunchFrom", _model.ControlName);
            // The tutorial is told which control launched it through "LaunchFrom".
            _regionManager.RequestNavigate("EntireRegion", "MacroTutorialControlV3", paramsMacro);
        }

        private void OnTutorialTipClick(string obj)
        {
            TutorialFinishTip.MenuVisibility = false;
        }

        public MenuItem GetDefaultPopupMenuItem()
        {
            return new MenuItem
            {
                MenuVisibility = false
            };
        }

        /// <summary>
        /// Runs one action-bar command behind the loading mask. The steps are: show mask, run the
        /// action, re-evaluate buttons, hide mask, then for Reset and Apply publish the saved
        /// event, and finally log the action. An unparsable parameter leaves action at its default,
        /// and the logged action string may then be empty.
        /// </summary>
        private async Task CommonButtonClick(object param)
        {
            var gaAction = string.Empty;
            var showTips = false;
            Enum.TryParse((string)param, out CommonButtonAction action);
            await LoadingStyleChange(true);

            switch (action)
            {
                case CommonButtonAction.ResetToDefault:
                    // Both Reset and Apply pass whether the current profile is the default one as
                    // storeFlash.
                    await DoResetToDefaultAction(ProfileService.ProfileManager.Instance.CurrentProfile.IsDefault);
                    showTips = true;
                    gaAction = GaConstants.ActionResetToDefaultClicked;
                    break;

                case CommonButtonAction.Discard:
                    await DoDiscardAction();
                    gaAction = GaConstants.ActionDiscardClicked;
                    break;

                case CommonButtonAction.Apply:
                    await DoApplyAction(ProfileService.ProfileManager.Instance.CurrentProfile.IsDefault);
                    showTips = true;
                    gaAction = GaConstants.ActionApplyClicked;
                    break;
            }

            UpdateCommonButtonEnabledStatus();
            await LoadingStyleChange(false);

            if (showTips)
            {
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }

            //  GA

            var guid = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.SetCustomDimension(guid, GaConstants.Cd19_ModuleName, _model.GaModuleName, false);
            AnalyticsLocator.AnalyticsService.TrackEvent(guid,
                GaConstants.CategoryKeyboard,
                gaAction, GaConstants.LabelNA, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "TrackID=" + guid + ", " +
                "Category=" + GaConstants.CategoryKeyboard + ", " +
                "Action=" + gaAction);
        }

        /// <summary>
        /// The model restores defaults, then the reload from storage resets both lists and the key
        /// labels.
        /// </summary>
        public virtual async Task DoResetToDefaultAction(bool storeFlash)
        {
            _model.DoResetMacroToDefault(storeFlash);
            await ModuleOnNavigatedInit();
        }

        private async Task DoDiscardAction()
        {
            await ModuleOnNavigatedInit();
        }

        /// <summary>
        /// Hardware is written only when the lists differ. The snapshot is retaken afterwards in
        /// either case, so Apply and Discard become disabled.
        /// </summary>
        public virtual async Task DoApplyAction(bool storeFlash)
        {
            if (!_model.CompareMacroProfileList(macroListAll, macroListAllBackup))
            {
                await _model.DoAllMacroKeyApply(macroListAll, macroListAllBackup, storeFlash);
            }

            CloneMacroListToOriginal();
        }

        /// <summary>
        /// Sets the mask flag and the wait cursor, then waits 50 ms so the UI thread can render the
        /// change before the work starts.
        /// </summary>
        private async Task LoadingStyleChange(bool isLoading)
        {
            LoadingMaskFlag = isLoading;

            Mouse.OverrideCursor = isLoading ? Cursors.Wait : null;
            await Task.Delay(50);
        }

        /// <summary>
        /// Apply and Discard are enabled when either the Omen key option or the macro list differs
        /// from its applied state. Example: equal lists but a changed option still enables both.
        /// Reset is not touched here.
        /// </summary>
        protected override void UpdateCommonButtonEnabledStatus()
        {
            var optionApplied = _model.AppliedOmenKeyOption == _model.CachedOmenKeyOption;
            var macroListApplied = _model.CompareMacroProfileList(macroListAll, macroListAllBackup);

            CommonActionButton.ApplyButton.MenuEnabled = !optionApplied || !macroListApplied;
            CommonActionButton.DiscardButton.MenuEnabled = !optionApplied || !macroListApplied;
        }

        /// <summary>
        /// Finds the clicked key by reference to its button item and opens the shared popup for it.
        /// The popup is filled with the key's current label, its position (MenuLeft as a string)
        /// and its macro.
        /// </summary>
        private void PkeyButtonClick(object obj)
        {
            foreach (var pkeyItem in PkeyButtonCollection)
            {
                if (pkeyItem.PkeyButtonMenuItem == obj)
                {
                    var popup = pkeyItem.PkeyPopupMenuItem as PkeyMenuItem;
                    PkeyPopupMenu.MenuName = pkeyItem.PkeySettingMenuItem.MenuName;
                    PkeyPopupMenu.MenuData = popup.MenuLeft.ToString();
                    PkeyPopupMenu.MenuVisibility = true;
                    PkeyPopupSubMenu.MacrokeyData = pkeyItem.MacrokeyData;
                    var key = pkeyItem.Key.ToString();

                    PkeyPopupSubMenu.AssignedPKey = pkeyItem;
                    // Edit is offered only when the key's macro really lists this key and is not a
                    // preset. The null check covers a key whose MacrokeyData was never set.
                    PkeyPopupSubMenu.PopupEditMenuItem.MenuEnabled = pkeyItem.MacrokeyData?.AppliedButtons.Contains(key) == true && !pkeyItem.MacrokeyData.IsPresetMacro;
                    break;
                }
            }
        }

        /// <summary>
        /// JSON round-trip gives a deep copy, so later edits to live items do not change the
        /// snapshot.
        /// </summary>
        private void CloneMacroListToOriginal()
        {
            macroListAllBackup = Utility.JsonClone(macroListAll);
        }

        private void OnMacroListBottomButtonClick(MenuItem menuItem)
        {
            // The bottom button is identified by parsing its ToString() text, and only Add is
            // handled.
            Enum.TryParse(menuItem.ToString(), out AccessoryProfileListBottomButtons button);
            switch (button)
            {
                case AccessoryProfileListBottomButtons.Add:
                    CreateNewButtonClick();
                    break;
            }
        }

        private void CreateNewButtonClick()
        {
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl",
                CreateMacroParameters(AccessoryMacroPopupSubMenuButton.New, null, null, macroListAll));
        }

        /// <summary>
        /// Packs the data the creator and assign views expect. With no macroItem, a new one with a
        /// fresh Guid and the default multi-key type is created. "Macrokey" and "MacroList" are
        /// added only when given.
        /// </summary>
        private NavigationParameters CreateMacroParameters(AccessoryMacroPopupSubMenuButton editType,
            AccessoryMacroItem macroItem = null,
            AccessoryKeyboardMacrosPkey pkey = null,
            ObservableCollection<AccessoryMacroItem> macroList = null)
        {
            var paramsMacro = new NavigationParameters();

            if (macroItem == null)
            {
                macroItem = new AccessoryMacroItem
                {
                    Guid = System.Guid.NewGuid().ToString(),
                    MultiKeyType = AccessoryMultiKeyType.Default
                };
            }

            paramsMacro.Add("KeyMacroStorageModel", _model.Storage);
            paramsMacro.Add("LaunchFrom", _model.ControlName);
            paramsMacro.Add("MacroItem", macroItem);
            paramsMacro.Add("SupportMacroModes", _model.SupportModesParameter);
            paramsMacro.Add("SupportMouseEventRecord", true);
            paramsMacro.Add("EditType", editType.ToString());
            paramsMacro.Add("DeviceType", _model.Type.ToString());
            if (pkey != null)
            {
                paramsMacro.Add("Macrokey", pkey);
            }

            if (macroList != null)
            {
                paramsMacro.Add("MacroList", macroList);
            }

            return paramsMacro;
        }

        /// <summary>
        /// Only user macros open in the editor. The first key showing this macro is passed along,
        /// so the editor knows which key it came from; this is null if none does.
        /// </summary>
        private void OnMacroListDataClick(OmenListDataMenuItem menuItem)
        {
            if (menuItem != null)
            {
                var macroItem = menuItem.RawData as AccessoryMacroItem;
                if (!macroItem.IsPresetMacro)
                {
                    var key = PkeyButtonCollection.Where(x => x.MacrokeyData?.Guid == macroItem.Guid).FirstOrDefault();
                    _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl",
                        CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Edit, macroItem, key, macroListAll));
                }
            }
        }

        /// <summary>
        /// Dispatches the hover buttons. Delete only opens the confirmation here: the removal runs
        /// later from the dialog callback, so the button status update at the end happens before
        /// any delete.
        /// </summary>
        private async void OnMacroListDataHoverButtonClick(OmenListDataHoverButton button, OmenListDataMenuItem dataItem)
        {
            switch (button)
            {
                case OmenListDataHoverButton.Rename:
                    await RenameButtonClick(dataItem as OmenListDataMenuItem);
                    break;

                case OmenListDataHoverButton.Duplicate:
                    await DuplicateButtonClick(dataItem as OmenListDataMenuItem);
                    break;

                case OmenListDataHoverButton.Delete:
                    // Any answer closes the dialog, and only the DeleteConfirm value actually
                    // removes the item from the control and from the lists and storage.
                    ConfirmDialogVM.CallbackCommand = new DelegateCommand<string>(async (obj) =>
                    {
                        if (obj.Equals(CommonButtonAction.DeleteConfirm.ToString()))
                        {
                            MacroListControl.DeleteData(dataItem as OmenListDataMenuItem);
                            await DeleteButtonClick(dataItem);
                        }

                        ConfirmDialogVM.DialogContent.MenuVisibility = false;
                    });
                    ConfirmDialogVM.DialogContent.MenuVisibility = true;
                    break;

                // SetFavoriteData goes by the list item's flag, while FavoriteButtonClick flips
                // the macro's own IsFavorite and saves it.
                case OmenListDataHoverButton.Favorite:
                    SetFavoriteData(dataItem as OmenListDataMenuItem);
                    await FavoriteButtonClick(dataItem);
                    break;
            }

            UpdateCommonButtonEnabledStatus();
        }

        /// <summary>
        /// A rename is rejected, and the list text restored, when the new name is empty or blank,
        /// equals any existing macro's name, or equals the unassigned-key placeholder text. An
        /// unchanged name also matches itself and simply reverts.
        /// </summary>
        protected override async Task RenameButtonClick(OmenListDataMenuItem obj)
        {
            if (string.IsNullOrEmpty(obj.MenuName) ||
                string.IsNullOrWhiteSpace(obj.MenuName) ||
                macroListAll.Any(x => x.Name.Equals(obj.MenuName)) ||
                obj.MenuName.Equals(Core.UI.Common.Properties.Resources.Accessory_MacroAssign_Text_Default))
            {
                obj.MenuName = (obj.RawData as AccessoryMacroItem).Name;
            }
            else
            {
                var macroItem = obj.RawData as AccessoryMacroItem;
                macroItem.Name = obj.MenuName;

                // Every key assigned to this macro picks up the new name at once.
                foreach (var pkeyItem in PkeyButtonCollection)
                {
                    var key = pkeyItem.Key.ToString();
                    if (macroItem.AppliedButtons.Contains(key))
                    {
                        pkeyItem.MacrokeyData = macroItem;
                        pkeyItem.PkeySettingMenuItem.MenuName = macroItem.Name;
                    }
                }

                // The name is saved straight to storage. On success it is copied into the snapshot
                // as well, so a rename alone does not leave the two lists different.
                var success = await _model.Storage.SaveMacroItemAsync(macroItem, false);
                if (success)
                {
                    var index = GetMacroItemIndex(macroListAllBackup, macroItem);
                    if (index >= 0)
                    {
                        macroListAllBackup[index].Name = macroItem.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Copies a macro under a unique name made by appending "(n)" and trimming the base so the
        /// result is at most 18 characters. Example: "MyMacro" becomes "MyMacro(1)", or
        /// "MyMacro(2)" if that already exists. A 17-character name plus "(1)" is 20, so 2
        /// characters are cut and it becomes the first 15 characters plus "(1)".
        /// </summary>
        private async Task DuplicateButtonClick(OmenListDataMenuItem dataItem)
        {
            var macroItem = (dataItem.RawData as AccessoryMacroItem).Clone() as AccessoryMacroItem;
            var newName = string.Empty;
            var suffixCount = 1;
            while (true)
            {
                newName = $"({suffixCount})";
                var tempLength = macroItem.Name.Length + newName.Length;
                if (tempLength > 18)
                {
                    var adjust = tempLength - 18;
                    newName = macroItem.Name.Remove((macroItem.Name.Length - adjust), adjust) + newName;
                }
                else
                {
                    newName = macroItem.Name + newName;
                }

                if (!macroListAll.Any(x => x.Name.Equals(newName))) //  No duplicated name.
                    break;

                suffixCount++;
            }
            // The copy gets a new identity, no key assignments, no preset category and no favorite
            // flag.
            macroItem.Guid = Guid.NewGuid().ToString();
            macroItem.AppliedButtons.Clear();
            macroItem.Name = newName;
            macroItem.PresetCategory = null;
            macroItem.IsFavorite = false;

            macroListAll.Add(macroItem);

            // Only a successful save adds a snapshot copy; otherwise the new macro shows up as an
            // unapplied difference.
            var success = await _model.Storage.SaveMacroItemAsync(macroItem, false);
            if (success)
            {
                macroListAllBackup.Add(macroItem.Clone() as AccessoryMacroItem);
            }

            // The applied-button table is reloaded from storage after the save.
            _model.Storage.AppliedButtonHelper.ReloadAppliedTable();

            var topLevelTag = new ObservableCollection<string> { AccessoryMacroFilter.All.ToString() };
            // The copy is always added under Custom as editable, with the list entry pointing at
            // the object just appended to macroListAll.
            MacroListControl.AddData(AccessoryMacroCategory.Custom.ToString(), macroItem.Name, macroItem.Guid,
                topLevelTag, null, true, macroListAll[macroListAll.Count - 1], true, true, true);
            MacroListControl.TopButtonCollection[0].MenuChecked = true;
        }

        /// <summary>
        /// Removes the macro from the live list, resets every hardware key it was applied to, and
        /// then deletes it from storage. The snapshot loses it only if the storage delete succeeds.
        /// Key labels and button states are refreshed at the end.
        /// </summary>
        private async Task DeleteButtonClick(OmenListDataMenuItem dataItem)
        {
            var macroItem = dataItem.RawData as AccessoryMacroItem;
            macroListAll.Remove(macroItem);
            _model.Storage.AppliedButtonHelper.ReloadAppliedTable();

            // The hardware keys come from the applied-button table, not from the macro's
            // AppliedButtons, so they reflect what storage records for this device.
            var appliedButtons = _model.Storage.AppliedButtonHelper.GetAppliedButtonsByGUIDForDevice(macroItem.Guid, _model.Type, true);
            foreach (var button in appliedButtons)
            {
                // Each key name is mapped to its hardware index for this device type before it is
                // reset.
                await _model.HidCommandModel.SetKeyToDefault(Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper.MacroHardwareIndexTable[_model.Type][button]);
            }

            var success = await _model.Storage.DeleteMacroItemAsync(macroItem);
            if (success)
            {
                var index = GetMacroItemIndex(macroListAllBackup, macroItem);
                if (index >= 0)
                {
                    macroListAllBackup.RemoveAt(index);
                }
            }

            UpdatePkeyButtonCollectionData();
            UpdateCommonButtonEnabledStatus();
        }

        /// <summary>
        /// Toggles the macro's favorite flag and saves it. The snapshot follows only after a
        /// successful save, so favoriting is not treated as an unapplied change.
        /// </summary>
        private async Task FavoriteButtonClick(OmenListDataMenuItem dataItem)
        {
            var macroItem = dataItem.RawData as AccessoryMacroItem;
            macroItem.IsFavorite = !macroItem.IsFavorite;

            var success = await _model.Storage.SaveMacroItemAsync(macroItem, false);
            if (success)
            {
                var index = GetMacroItemIndex(macroListAllBackup, macroItem);
                if (index >= 0)
                {
                    macroListAllBackup[index].IsFavorite = macroItem.IsFavorite;
                }
            }
        }

        /// <summary>
        /// Handles dragging a macro onto a key. Begin shows the drop targets and End hides them. On
        /// every call the pointer is mapped into _thisControl coordinates and each key's hit box is
        /// tested. Only a drop on End assigns anything, and it stops at the first key hit.
        /// </summary>
        private void OnMacroListDataDrag(DragState state, MouseEventArgs args, OmenListDataMenuItem menuItem)
        {
            switch (state)
            {
                case DragState.Begin:
                    {
                        foreach (var item in PkeyButtonCollection)
                        {
                            item.PkeySettingMenuItem.MenuVisibility = true;
                        }
                        break;
                    }

                case DragState.End:
                    {
                        foreach (var item in PkeyButtonCollection)
                        {
                            item.PkeySettingMenuItem.MenuVisibility = false;
                        }
                        break;
                    }
            }

            var source = args.Source as FrameworkElement;
            var pos = source.TranslatePoint(args.GetPosition(source), _thisControl);

            foreach (var keyItem in PkeyButtonCollection)
            {
                // The hit box is the setting box shifted by the grid offsets. Example: MenuLeft
                // 460 with left shift 20, MenuTop 263 with top shift 10, and size 100×40 give x
                // 480–580 and y 273–313.
                var keyRect = new Rect(keyItem.PkeySettingMenuItem.MenuLeft + _model.ButtonStyleData.MainGridToMacroKeyLayoutGridLeftShift, keyItem.PkeySettingMenuItem.MenuTop + _model.ButtonStyleData.MainGridToMacroKeyLayoutGridTopShift, _model.ButtonStyleData.KeySettingWidth, _model.ButtonStyleData.KeySettingHeight);
                var isDrag = keyRect.Contains(pos) && state != DragState.End;
                keyItem.PkeySettingMenuItem.MenuBackgroundColor = isDrag ? _model.ButtonStyleData.KeySettingHoverBrush : _model.ButtonStyleData.KeySettingNormalBrush;

                // Dropping a macro on a key it already holds does nothing. A macro that already
                // has 3 keys raises AssignFailed for that key. Otherwise the key is appended and
                // the assignment goes through the same path as an event from another view.
                if (keyRect.Contains(pos) && state == DragState.End)
                {
                    var itemData = menuItem.RawData as AccessoryMacroItem;
                    if (itemData.AppliedButtons.Contains(keyItem.Key.ToString()))
                        break;

                    var args2 = new UpdateMacroListEventArgs();
                    if ((menuItem.RawData as AccessoryMacroItem).AppliedButtons.Count >= 3)
                    {
                        args2.Command = Core.UI.Common.Enums.AccessoryMacro.Commands.AssignFailed;
                        args2.Data = keyItem.Key;
                    }
                    else
                    {
                        (menuItem.RawData as AccessoryMacroItem).AppliedButtons.Add(keyItem.Key.ToString());
                        args2.Command = Core.UI.Common.Enums.AccessoryMacro.Commands.AssignMacro;
                        args2.Data = menuItem.RawData as AccessoryMacroItem;
                    }

                    OnReceiveUpdateMacroListEvent(args2);

                    break;
                }
            }

            (MacroListControl.DataList as OmenListMenuItem).DraggedData.DraggedMargin = new Thickness(pos.X - 32, pos.Y, 0, 0);
        }

        /// <summary>
        /// Receives assignment results from other views and from drag-and-drop. Assign and
        /// AssignDefault change the lists and then rebuild the list and button states, while
        /// AssignFailed only shows the warning.
        /// </summary>
        private async void OnReceiveUpdateMacroListEvent(UpdateMacroListEventArgs eventArgs)
        {
            switch (eventArgs.Command)
            {
                case Core.UI.Common.Enums.AccessoryMacro.Commands.AssignMacro:
                    await DoAssignMacroCommand(eventArgs.Data as AccessoryMacroItem);
                    await InitialProfileList();
                    UpdateCommonButtonEnabledStatus();
                    break;
                case Core.UI.Common.Enums.AccessoryMacro.Commands.AssignDefault:
                    DoAssignDefaultCommand((Core.UI.Common.Enums.AccessoryMacroPhysicalButton)eventArgs.Data);
                    await InitialProfileList();
                    UpdateCommonButtonEnabledStatus();
                    break;
                case Core.UI.Common.Enums.AccessoryMacro.Commands.AssignFailed:
                    DoAssignFailedCommand((Core.UI.Common.Enums.AccessoryMacroPhysicalButton)eventArgs.Data);
                    break;
            }
        }

        /// <summary>
        /// Applies an assignment so that each key belongs to one macro only. The keys are removed
        /// from every other macro first. A macro not yet in the list is added, with an empty
        /// snapshot copy so the assignment counts as unapplied. A known macro whose JSON differs is
        /// rewritten to its keys on the device.
        /// </summary>
        private async Task DoAssignMacroCommand(AccessoryMacroItem macroItem)
        {
            // Nothing happens for a macro without keys or before the list is loaded.
            if (macroItem.AppliedButtons == null || macroItem.AppliedButtons.Count == 0 || macroListAll == null)
            {
                return;
            }

            //	Remove all applied hardware keys which are also included in assigned macro item
            foreach (var data in macroListAll)
            {
                foreach (var key in macroItem.AppliedButtons)
                {
                    if (data.Guid != macroItem.Guid)
                    {
                        data.AppliedButtons.Remove(key);
                    }
                }
            }

            var index = GetMacroItemIndex(macroListAll, macroItem);
            if (index < 0)
            {
                macroListAll.Add(macroItem);
                var macroBackup = macroItem.Clone() as AccessoryMacroItem;
                macroBackup.AppliedButtons.Clear();
                macroListAllBackup.Add(macroBackup);
            }
            else if (JsonConvert.SerializeObject(macroListAll[index]) != JsonConvert.SerializeObject(macroItem)) // Different macro data, update the macro
            {
                //  Macro settings been changed, apply to keyboard again
                var appliedButtons = _model.Storage.AppliedButtonHelper.GetAppliedButtonsByGUIDForDevice(macroItem.Guid, _model.Type, true);
                foreach (var button in appliedButtons)
                {
                    await _model.HidCommandModel.WriteAsync(macroItem, button);
                }
            }

            //	Update PKEY
            foreach (var item in PkeyButtonCollection)
            {
                if (macroItem.AppliedButtons.Contains(item.Key.ToString()))
                {
                    item.PkeySettingMenuItem.MenuName = macroItem.Name;
                    item.PkeySettingMenuItem.AssignTextStyle = Consts.PkeyAssignTextStyle;
                    item.MacrokeyData = macroItem;
                }
            }
        }

        /// <summary>
        /// Frees the key by removing its name from every macro's AppliedButtons, so no macro claims
        /// it afterwards.
        /// </summary>
        private void DoAssignDefaultCommand(Core.UI.Common.Enums.AccessoryMacroPhysicalButton pkey)
        {
            foreach (var macro in macroListAll)
            {
                macro.AppliedButtons.Remove(pkey.ToString());
            }
        }

        /// <summary>
        /// The warning is positioned with this key's shift from WarningMessagePopupShift, so every
        /// key that can fail must have an entry there.
        /// </summary>
        private void DoAssignFailedCommand(Core.UI.Common.Enums.AccessoryMacroPhysicalButton pkey)
        {
            WarningMessageItem.MenuData = _model.WarningMessagePopupShift[pkey].ToString();
            WarningMessageItem.MenuVisibility = true;
        }

        /// <summary>
        /// The popup closes before the chosen action runs; an unparsable parameter falls to the
        /// default case and does nothing.
        /// </summary>
        private void PopupMenuButtonClick(string param)
        {
            PkeyPopupMenu.MenuVisibility = false;
            Enum.TryParse(param, out AccessoryMacroPopupSubMenuButton isMenuItemButton);

            switch (isMenuItemButton)
            {
                case AccessoryMacroPopupSubMenuButton.New:
                    DoPopupNewAction();
                    break;

                case AccessoryMacroPopupSubMenuButton.Edit:
                    DoPopupEditAction();
                    break;

                case AccessoryMacroPopupSubMenuButton.Assign:
                    DoPopupAssignAction();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The creator gets the pressed key through the "Macrokey" parameter, and
        /// CreateMacroParameters supplies the new macro with a fresh Guid.
        /// </summary>
        private void DoPopupNewAction()
        {
            var macroItem = new AccessoryMacroItem
                { Guid = Guid.NewGuid().ToString(), AppliedButtons = new ObservableCollection<string>() };
            var key = PkeyPopupSubMenu.AssignedPKey.Key.ToString();
            macroItem.AppliedButtons.Add(key);

            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl",
                    CreateMacroParameters(AccessoryMacroPopupSubMenuButton.New, null, PkeyPopupSubMenu.AssignedPKey,
                        macroListAll));
        }

        /// <summary>
        /// Opens the editor on the macro that the popup shows for this key.
        /// </summary>
        private void DoPopupEditAction()
        {
            var macroItem = PkeyPopupSubMenu.MacrokeyData;
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl",
                CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Edit, macroItem,
                    PkeyPopupSubMenu.AssignedPKey, macroListAll));
        }

        /// <summary>
        /// Opens the assign view for the popup's key and macro, passing the full list so it can
        /// pick among all macros.
        /// </summary>
        private void DoPopupAssignAction()
        {
            var macroItem = PkeyPopupSubMenu.MacrokeyData;
            PkeyPopupMenu.MenuVisibility = false;
            _regionManager.RequestNavigate("EntireRegion", "MacroAssignControl",
                CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Assign, macroItem,
                    PkeyPopupSubMenu.AssignedPKey, macroListAll));
        }

        private void WarningMessageClick(object obj)
        {
            WarningMessageItem.MenuVisibility = false;
        }

        /// <summary>
        /// Only plug changes whose PID maps to this model's device type refresh the connection
        /// state and the lost-connection overlay.
        /// </summary>
        public virtual async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            if (DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == _model.Type)
            {
                await InfoHelper.UpdateDeviceStatus();
                WirelessLostViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
            }
        }

        /// <summary>
        /// Other parts of the module ask this view to re-evaluate Apply/Discard by publishing an
        /// event for this device type.
        /// </summary>
        private void OnEventDataCallback(EventData data)
        {
            if (data.AccessoryType == _model.Type && data.EventType == Enums.EventType.UpdateCommonButtonEnabledStatus)
            {
                UpdateCommonButtonEnabledStatus();
            }
        }

        /// <summary>
        /// On any wireless report the delete confirmation is closed straight away. The overlay
        /// update is posted to the UI dispatcher, and a report that is not WirelessInfo counts as
        /// disconnected.
        /// </summary>
        private void WirelessStatusChange(object sender, object msg)
        {
            ConfirmDialogVM.DialogContent.MenuVisibility = false;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var info = msg as WirelessInfo;
                WirelessLostViewVisibility = info == null || !info.IsConnected;
            }));
        }
    }
}
