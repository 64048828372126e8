/*
 * Drives the mouse macro page for the Mouse_McCree accessory. It keeps a working macro list and a
 * backup copy, shows the macros in a list control and eleven M-key slots, and handles creating,
 * editing, assigning, renaming, duplicating, deleting and favoriting macros. Edits and the chosen
 * layout collect in the working state. Apply writes assigned macros over HID, resets every
 * unassigned button and saves; Discard reloads from storage; Reset restores device defaults. Apply
 * and Discard are enabled only while the working list or layout differs from the backup.
 * Navigating in subscribes to device, wireless and macro-list events, and navigating away
 * unsubscribes them.
 */
namespace IXVEVO.Omen.AccessoryMouseMacroModuleV2.ViewModels
{
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Structs;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
    using IXVEVO.Omen.Core.UI.Common;
    using IXVEVO.Omen.Core.UI.Common.Consts;
    using IXVEVO.Omen.Core.UI.Common.Enums;
    using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;
    using IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper;
    using IXVEVO.Omen.Core.UI.Common.Properties;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
    using IXVEVO.Omen.Features.Services.Profiles.Common;
    using Newtonsoft.Json;
    using Prism.Commands;
    using Prism.Regions;
    using IXVEVO.Omen.Core.UI.Common.Events.AccessoryMacro;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using IXVEVO.Omen.Core.UI.Common.Events;
    using IXVEVO.Omen.AccessoryMouseMacroModuleV2.Models;
    using System.Threading;

    /// <summary>
    /// OnNavigatedTo and OnNavigatedFrom are declared with new, so they hide the base members
    /// instead of overriding them. Both IOmenWindowEventAware members at the end are no-ops: window
    /// close is never blocked and window state changes are ignored.
    /// </summary>
    public class AccessoryMouseMacroV2ControlViewModel : BaseMacroViewModel, INavigationAware, IOmenWindowEventAware
    {
        /// <summary>
        /// Storages the infomation of an empty Mkey data.
        /// </summary>
        private static readonly AccessoryMacroItem EmptyMKeyData = new AccessoryMacroItem { Name = Properties.Resources.Text_Default, Guid = Guid.Empty.ToString(), AppliedButtons = new ObservableCollection<string>() };

        /// <summary>
        /// Report device information and Wireless status.
        /// </summary>
        private McCreeAutoReportHelper _infoHelper;

        /// <summary>
        /// Determine to whether show warning view.
        /// </summary>
        private bool _warningViewVisibility;

        /// <summary>
        /// Collection of macro listitem inside a Mkey button.
        /// </summary>
        private ObservableCollection<AccessoryMouseMacrosMkey> _mkeyItemCollection;

        /// <summary>
        /// Collection of Macro Layout Menu Buttons.
        /// </summary>
        private ObservableCollection<IMenuItem> _macroLayoutCollection;

        /// <summary>
        /// Instance of MacroItem storage.
        /// </summary>
        private IAccessoryMacroItemStorageModel _storageModel;

        /// <summary>
        /// Instance of HID command.
        /// </summary>
        private IAccessoryMacroHIDCommandModel _hidCommandModel;

        /// <summary>
        /// Current and default custom macro list with all information.
        /// </summary>
        private ObservableCollection<AccessoryMacroItem> _macroListAll;

        /// <summary>
        /// Backup of macro list with all information.
        /// </summary>
        private ObservableCollection<AccessoryMacroItem> _macroListAllBackup;

        /// <summary>
        /// The common apply/discard/reset button collection.
        /// </summary>
        private CommonActionButtonViewModel _commonActionButton;

        /// <summary>
        /// Menu item of the Tutorial.
        /// </summary>
        private IMenuItem _tutorialMenuItem;

        /// <summary>
        /// Menu item that shows tip when finish tutorial.
        /// </summary>
        private IMenuItem _tutorialFinishTip;

        /// <summary>
        /// Menu item of warning message.
        /// </summary>
        private IMenuItem _warningMsgItem;

        /// <summary>
        /// The region manager.
        /// </summary>
        private IRegionManager _regionManager;

        /// <summary>
        /// Determine to show left side.
        /// </summary>
        private bool _leftsideVisible;

        /// <summary>
        /// Determine to show right side.
        /// </summary>
        private bool _rightsideVisible;

        /// <summary>
        /// Supported parameter.
        /// </summary>
        private readonly List<AccessoryMacroType> _supportModesParameter = new List<AccessoryMacroType>
        {
            AccessoryMacroType.Keyboard,
            AccessoryMacroType.Text,
            AccessoryMacroType.Mouse,
            AccessoryMacroType.MediaKey,
            AccessoryMacroType.DPI
        };

        /// <summary>
        /// Apply Button is enabled or not.
        /// </summary>
        private bool _canNotApplyFlag;

        /// <summary>
        /// Determine to show the loading mask.
        /// </summary>
        private bool _loadingMaskFlag;

        /// <summary>
        /// Popup Sub-Menu buttons.
        /// </summary>
        private AccessoryMacrosKeyPopup _popupSubMenuItem;

        /// <summary>
        /// The command menu.
        /// </summary>
        private MenuItem _pkeyPopupMenu;

        /// <summary>
        /// View of the macro key control.
        /// </summary>
        private FrameworkElement _thisControl;

        /// <summary>
        /// The confirm dialog view model.
        /// </summary>
        private CommonConfirmDialogViewModel _confirmDialogVM;

        /// <summary>
        /// The analytics instance.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Mouse Macro Key mouse button click command.
        /// </summary>
        private DelegateCommand<object> _mKeyButtonClickCommand;

        /// <summary>
        /// Layout change command.
        /// </summary>
        private DelegateCommand<string> _macroLayoutTemplateClickCommand;

        /// <summary>
        /// The tutorial button click command.
        /// </summary>
        private DelegateCommand<string> _tutorialClickCommand;

        /// <summary>
        /// The tutorial finish tip click command.
        /// </summary>
        private DelegateCommand<string> _tutorialTipClickCommand;

        /// <summary>
        /// OnWarningMessageClickCommand DelegateCommand
        /// </summary>
        private DelegateCommand<string> _warningMessageClickCommand;

        /// <summary>
        /// New Click Command
        /// </summary>
        private DelegateCommand<string> _popupNewClickCommand;

        /// <summary>
        /// Edit Click Command
        /// </summary>
        private DelegateCommand<string> _popupEditClickCommand;

        /// <summary>
        /// Assign Click Command
        /// </summary>
        private DelegateCommand<string> _popupAssignClickCommand;

        /// <summary>
        /// Mouse macro layout setting
        /// </summary>
        private MouseMacroLayout _layoutSetting;
        /// <summary>
        /// Layout as last loaded or saved. CompareAppliedAndCachedSettings treats any difference
        /// from _layoutSetting as an unsaved change, and SaveMacroLayoutSetting and
        /// ModuleOnNavigatedInit bring the two back in line.
        /// </summary>
        private MouseMacroLayout _layoutSettingBackup;

        /// <summary>
        /// User-data store opened with the "McCree" key. Here it only holds the macro layout,
        /// through SaveMacroLayoutSetting and LoadMacroLayoutSetting.
        /// </summary>
        private UserDataStorageModel _welvavelStorage;

        private void PopupNewButtonClick(string obj)
        {
            AccessoryMacroItem newItem = new AccessoryMacroItem();
            newItem.Guid = Guid.NewGuid().ToString();
            newItem.AppliedButtons = new ObservableCollection<string>();
            // The enum name of the slot's physical button, for example "Mouse_McCree_M3", is the
            // string form that AppliedButtons lists store throughout this view model.
            string pkey = PkeyPopupSubMenu.AssignedKey.Key.ToString();
            newItem.AppliedButtons.Add(pkey);
            // The key popup is hidden before navigating, so it is already closed when the user
            // returns to this page.
            PkeyPopupMenu.MenuVisibility = false;

            // A null macro item makes CreateMacroParameters build a fresh item with a new Guid.
            // The clicked slot and the whole working list are passed so the creator knows the
            // target key and the existing macros.
            this._regionManager.RequestNavigate(
                RegionNames.EntireRegion,
                "MacroCreatorControl",
                CreateMacroParameters(AccessoryMacroPopupSubMenuButton.New, null, PkeyPopupSubMenu.AssignedKey, _macroListAll));
        }

        /// <summary>
        /// Opens the creator on the macro currently shown in the clicked slot. When navigation
        /// returns with EditType Edit, OnNavigatedTo swaps the edited item into both lists by Guid.
        /// </summary>
        private void PopupEditButtonClick(String obj)
        {
            AccessoryMacroItem macroItem = PkeyPopupSubMenu.MacrokeyData;
            HPA_EditMacroClick(PkeyPopupSubMenu.AssignedKey.Key);
            PkeyPopupMenu.MenuVisibility = false;
            // The popup's Edit entry is enabled only when MKeyButtonClick found a custom macro
            // applied to this key, so macroItem is an assigned, non-preset item here.
            this._regionManager.RequestNavigate(
                RegionNames.EntireRegion,
                "MacroCreatorControl",
                CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Edit, macroItem, PkeyPopupSubMenu.AssignedKey, _macroListAll));
        }
        /// <summary>
        /// Opens the assign view with the slot's current macro data, the slot itself and the
        /// working list. The result comes back through UpdateMacroListEvent and is handled by
        /// OnReceiveUpdateMacroListEvent.
        /// </summary>
        private void PopupAssignButtonClick(String obj)
        {
            AccessoryMacroItem macroItem = PkeyPopupSubMenu.MacrokeyData;
            PkeyPopupMenu.MenuVisibility = false;
            this._regionManager.RequestNavigate(
                RegionNames.EntireRegion,
                "MacroAssignControl",
                CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Assign, macroItem, PkeyPopupSubMenu.AssignedKey, _macroListAll));
        }
        /// <summary>
        /// Discards unsaved edits by reloading the whole page state from storage. Both the working
        /// list and the backup are rebuilt, so no change remains and Apply and Discard become
        /// disabled.
        /// </summary>
        private async Task DiscardChangeButtonClick()
        {
            await ModuleOnNavigatedInit();

            // One fresh Guid links the custom dimension, the tracked event and the log line as a
            // single track id. Apply and Reset use the same three-step pattern.
            string trackId = Guid.NewGuid().ToString();
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, GaConstants.Cd19_ModuleName, GaConstants.ModuleName, false);
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackId, GaConstants.Category, "DiscardClicked", GaConstants.LabelNA, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=" + GaConstants.Category + ", Action=DiscardClicked");
        }

        /// <summary>
        /// CommonButtonClick awaits this while the loading mask is up. The device and storage are
        /// only touched when there is something to apply; the saved events, backup refresh and
        /// button update run on every call that passes the CanNotApplyFlag check.
        /// </summary>
        private async Task ApplyButtonClick()
        {
            // CheckMouseCanAssign sets this flag when the visible slots of the current layout do
            // not provide both a left click and a right click. Apply then does nothing at all, not
            // even analytics.
            if (CanNotApplyFlag)
            {
                return;
            }

            // CompareAppliedAndCachedSettings returns true when nothing differs, so the negation
            // means unsaved changes exist.
            if (!CompareAppliedAndCachedSettings())
            {
                // The layout is saved first, which also updates _layoutSettingBackup.
                // DoAllMacroKeyApply reads _layoutSetting to decide which keys are left out of the
                // device write.
                SaveMacroLayoutSetting();
                await DoAllMacroKeyApply(_macroListAll, _macroListAllBackup);
            }


            IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);

            // The backup is rebuilt from the applied working list, so later comparisons start from
            // the state that was just written.
            CloneMacroListToOriginal();

            UpdateCommonButtonEnabledStatus();

            string trackId = Guid.NewGuid().ToString();
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, GaConstants.Cd19_ModuleName, GaConstants.ModuleName, false);
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackId, GaConstants.Category, "ApplyClicked", GaConstants.LabelNA, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=" + GaConstants.Category + ", Action=ApplyClicked");
        }

        /// <summary>
        /// Restores the device and the stored assignments to defaults, then reloads the page. Reset
        /// is enabled at all times, so this can run with no pending changes.
        /// </summary>
        private async Task RestoreToDefaultButtonClick()
        {
            _macroListAll = Utility.JsonClone(_macroListAllBackup);

            // The device restore runs before the applied-button table is cleared, so device and
            // table are reset together.
            await _hidCommandModel.RestoreDeviceToDefault();

            _storageModel.AppliedButtonHelper.DeleteAllAppliedButtons();
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();

            // L is the same fallback that LoadMacroLayoutSetting uses when nothing is stored.
            // Saving it here keeps the stored layout and _layoutSettingBackup equal to it.
            _layoutSetting = MouseMacroLayout.L;
            SaveMacroLayoutSetting();

            // The reload reads macros and layout back from storage, so the working list, backup,
            // slots and layout buttons all reflect the reset state.
            await ModuleOnNavigatedInit();

            // Puts every slot's assignment text back to the unassigned name style after the reset.
            foreach (var item in this.MKeyItemCollection)
            {
                item.AssignTextStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyNameStyle"] as Style;
            }

            string trackId = Guid.NewGuid().ToString();
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackId, GaConstants.Cd19_ModuleName, GaConstants.ModuleName, false);
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackId, GaConstants.Category, "ResetClicked", GaConstants.LabelNA, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", Category=" + GaConstants.Category + ", Action=ResetClicked");
        }

        /// <summary>
        /// Order matters here. The list is loaded and cloned before the layout is loaded, and the
        /// layout is copied into its backup, so the comparison starts out reporting no change.
        /// UpdateCommonButtonEnabledStatus must run before CheckMouseCanAssign, because the latter
        /// can only disable Apply; reversing the two would let a blocked Apply be enabled again.
        /// </summary>
        public override async Task ModuleOnNavigatedInit()
        {
            ConfirmDialogVM.DialogContent.MenuVisibility = false;
            _macroListAll = await _storageModel.GetAllMacroItemsAsync();
            // A new empty backup is created, then CloneMacroListToOriginal immediately replaces it
            // with a copy of the freshly loaded list.
            _macroListAllBackup = new ObservableCollection<AccessoryMacroItem>();
            CloneMacroListToOriginal();
            _layoutSetting = LoadMacroLayoutSetting();
            _layoutSettingBackup = _layoutSetting;
            // Checks the matching layout button and applies slot and side visibility for the
            // loaded layout.
            UpdateLayoutButtonUI();
            InitialProfileList();
            UpdateCommonButtonEnabledStatus();
            CheckMouseCanAssign();
        }

        /// <summary>
        /// Declared async void, so callers continue as soon as the preset update is first awaited;
        /// the list rows and slots are filled in after that await completes. The list control is
        /// created and its handlers attached only on the first call, when _thisControl is still
        /// null, so later calls do not subscribe the handlers again.
        /// </summary>
        private async void InitialProfileList()
        {
            if (_thisControl == null)
            {
                // The active view of the feature region is kept as the coordinate reference that
                // OnMacroListDataDrag uses to translate the pointer position.
                _thisControl = (_regionManager.Regions[RegionNames.FeatureRegion].ActiveViews).FirstOrDefault() as FrameworkElement;
                MacroListControl = new OmenListControlViewModelV2();
                MacroListControl.DataList.MenuGroupName = "McCreeMacroListControlDataGroup";
                MacroListControl.BottomButtonClickHandler += OnMacroListBottomButtonClick;
                MacroListControl.DataClickHandler += OnMacroListDataClick;
                MacroListControl.DataHoverButtonClickHandler += OnMacroListDataHoverButtonClick;
                MacroListControl.DataDragHandler += OnMacroListDataDrag;

                AccessoryMacroHelper.ApplyCommonSettings(MacroListControl);
            }

            // Categories are added again on every call, not only when the control is first
            // created.
            MacroListControl.AddCategories(AccessoryMacroHelper.CommonCategories);

            // When the helper reports that it added or updated presets in the working list, the
            // backup is rebuilt from it, so those preset changes do not count as unsaved user
            // edits.
            if (await AccessoryMacroHelper.AddOrUpdatePresetAsync(_macroListAll, _storageModel, AccessoryType.Mouse_McCree))
            {
                CloneMacroListToOriginal();
            }

            // Each macro gets one row. Preset macros go to their PresetCategory and all other
            // macros to Custom. The last three AddData flags are true only for non-preset items.
            foreach (var item in _macroListAll)
            {
                var categorys = new ObservableCollection<string> { "All" };
                var icons = new ObservableCollection<IMenuItem>();
                // The mouse icon and its label appear only for assigned macros.
                // CombineAppliedButtonString needs a non-empty list, and this check guarantees
                // one.
                if (item.AppliedButtons.Count > 0)
                {
                    var icon = new MenuItem { MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_mouse.png", MenuName = CombineAppliedButtonString(item.AppliedButtons.ToList()) };
                    icons.Add(icon);
                }

                // MenuEnabled is computed for the working list here and for the backup below. Both
                // lists then hold the same value, so this flag alone cannot make the JSON
                // comparison report a change.
                item.MenuEnabled = AccessoryMacroHelper.IsAvailableMacroItem(AccessoryType.Mouse_McCree, item);

                var isPreset = item.IsPresetMacro;
                var categoryGroup = isPreset ? item.PresetCategory : AccessoryMacroCategory.Custom.ToString();

                var dataItem = MacroListControl.AddData(categoryGroup, item.Name, item.Guid, categorys, icons, item.MenuEnabled, item, !isPreset, !isPreset, !isPreset);
                // Only favorites are pushed into the Favorite group here; non-favorites are left
                // alone.
                if (item.IsFavorite)
                {
                    dataItem.IsFavorite = item.IsFavorite;
                    SetFavoriteData(dataItem);
                }
            }

            foreach (var item in _macroListAllBackup)
            {
                item.MenuEnabled = AccessoryMacroHelper.IsAvailableMacroItem(AccessoryType.Mouse_McCree, item);
            }

            MacroListControl.EnableSelecting(false);
            MacroListControl.UpdateCategory();

            // Runs last, so the slots are filled from the working list after presets have been
            // merged in.
            UpdatePkeyButtonCollectionData();
        }

        /// <summary>
        /// Makes the backup match the working list again. After this,
        /// CompareAppliedAndCachedSettings reports no change unless the layout differs.
        /// </summary>
        private void CloneMacroListToOriginal()
        {
            _macroListAllBackup = Utility.JsonClone(_macroListAll);
        }

        /// <summary>
        /// Turns stored key names into a short label. For ["Mouse_McCree_M1", "Mouse_McCree_M10"],
        /// removing the prefix gives "_M1" and "_M10", removing underscores gives "M1" and "M10",
        /// and the builder holds "M1, M10, " before the last two characters are cut off, giving
        /// "M1, M10".
        /// </summary>
        private string CombineAppliedButtonString(List<string> ori_data)
        {
            var device_prefix = "Mouse_McCree";
            StringBuilder sb = new StringBuilder();
            ori_data.ForEach(item => sb.Append(item.Replace(device_prefix, string.Empty).Replace("_", string.Empty) + ", "));
            // Cutting two characters off an empty builder would throw, so this must only be called
            // with at least one entry.
            return sb.ToString(0, sb.Length - 2);
        }

        /// <summary>
        /// Syncs each slot with the working list. A slot shows the first macro whose AppliedButtons
        /// contains the slot's key name, or a clone of the shared empty key data when no macro has
        /// that key.
        /// </summary>
        private void UpdatePkeyButtonCollectionData()
        {
            foreach (AccessoryMouseMacrosMkey item in MKeyItemCollection)
            {
                string pkey_name = item.Key.ToString();
                // When several macros list the same key, the first one in list order wins.
                // DoAssignMacroCommand removes a key from other macros when assigning, so normally
                // only one macro matches.
                AccessoryMacroItem item_inapp = _macroListAll.Where(x => x.AppliedButtons.Contains(pkey_name)).FirstOrDefault();
                if (item_inapp != null)
                {
                    item.MacrokeyData = item_inapp;
                    item.AssignTextStyle = Application.Current.Resources["MouseMacrokeyAssignStyle"] as Style;
                }
                else
                {
                    // Each unassigned slot gets its own clone, so no two slots share one
                    // empty-data instance.
                    item.MacrokeyData = AccessoryMacroConsts.EmptyKeyData.Clone() as AccessoryMacroItem;
                    item.AssignTextStyle = Application.Current.Resources["MouseMacrokeyNameStyle"] as Style;
                }
            }
        }

        /// <summary>
        /// Linear search by Guid string. Returns the position of the first match, or -1 when the
        /// list has no item with that Guid; callers check for -1 before indexing.
        /// </summary>
        private int GetMacroItemIndex(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            int itemIndex = -1;
            for (int i = 0; i < macroList.Count; i++)
            {
                if (macroList[i].Guid == macroItem.Guid)
                {
                    itemIndex = i;
                    break;
                }
            }
            return itemIndex;
        }

        public AccessoryMouseMacroV2ControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            // The storage model is created with the "AccMacrosV2" store name and the Mouse_McCree
            // type. It is also passed to the macro creator through CreateMacroParameters, so both
            // views work on the same store.
            _storageModel = new AccessoryMacroItemStorageModel("AccMacrosV2", AccessoryType.Mouse_McCree);
            _hidCommandModel = new AccessoryMacroHIDCommandModelV2(AccessoryType.Mouse_McCree);

            _welvavelStorage = new UserDataStorageModel("McCree");

            this._regionManager = regionManager;
            this._analyticsService = analyticsService;
            // The helper routes Mouse_WirelessStatus reports to WirelessStatusChange. Its events
            // are registered in OnNavigatedTo and unregistered in OnNavigatedFrom.
            _infoHelper = new McCreeAutoReportHelper(
                AccessoryType.Mouse_McCree,
                new Dictionary<ReportType, Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts.ReceiveMsg>
                {
                    { ReportType.Mouse_WirelessStatus, WirelessStatusChange }
                });

            // The command properties read by these builders create their DelegateCommands on first
            // access, so the menu items and slots already hold working commands when the
            // constructor finishes.
            MacroLayoutCollection = GetMacroLayoutMenuCollection();
            MKeyItemCollection = GetDefaultMouseMacroInfoCollection();
            PkeyPopupMenu = GetDefaultPopupMenuItem();
            PkeyPopupSubMenu = GetPkeyPopupSubMenuItem();
            TutorialMenuItem = GetTutorialMenuItem();
            TutorialFinishTip = GetTutorialFinishTip();
            WarningMessageItem = GetWarningMessageItem();
            IsActiveChanged += OnActiveChanged;
        }
        /// <summary>
        /// A fixed pack path for the page background image.
        /// </summary>
        public string BackgroundImage
        {
            get
            {
                return "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            }
        }

        /// <summary>
        /// Each get returns a new header item built from the localized macros title. The setter
        /// ignores its value.
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get
            {
                return new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Macros
                };
            }
            set
            {
            }
        }

        public ObservableCollection<IMenuItem> MacroLayoutCollection
        {
            get
            {
                return _macroLayoutCollection;
            }
            set
            {
                SetProperty(ref _macroLayoutCollection, value);
            }
        }

        /// <summary>
        /// Shown when the device is neither physically attached nor wirelessly connected. It is set
        /// from the info helper on navigation and on device change, and from wireless status
        /// reports.
        /// </summary>
        public bool WarningViewVisibility
        {
            get
            {
                return _warningViewVisibility;
            }
            set
            {
                SetProperty(ref _warningViewVisibility, value);
            }
        }

        public string WirelessLostConnectionText
        {
            get { return Resources.Accessory_MouseDongoLostConnection; }
        }

        /// <summary>
        /// Created on first access with the delete description text. The Delete hover action shows
        /// it and sets its callback; ModuleOnNavigatedInit and WirelessStatusChange hide it.
        /// </summary>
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
            set
            {
                SetProperty(ref _confirmDialogVM, value);
            }
        }

        /// <summary>
        /// Starts hidden. MKeyButtonClick shows it with the slot's macro name, and each popup
        /// action hides it again before navigating.
        /// </summary>
        public MenuItem GetDefaultPopupMenuItem()
        {
            return new MenuItem()
            {
                MenuVisibility = false
            };
        }

        public AccessoryMacrosKeyPopup PkeyPopupSubMenu
        {
            get
            {
                return this._popupSubMenuItem;
            }
            set
            {
                SetProperty(ref _popupSubMenuItem, value);
            }
        }
        public MenuItem PkeyPopupMenu
        {
            get
            {
                return this._pkeyPopupMenu;
            }
            set
            {
                SetProperty(ref _pkeyPopupMenu, value);
            }
        }

        public ObservableCollection<AccessoryMouseMacrosMkey> MKeyItemCollection
        {
            get
            {
                return _mkeyItemCollection;
            }
            set
            {
                SetProperty(ref _mkeyItemCollection, value);
            }
        }

        /// <summary>
        /// Edit starts disabled. MKeyButtonClick enables it only for a slot holding a custom macro
        /// that is applied to that key.
        /// </summary>
        public AccessoryMacrosKeyPopup GetPkeyPopupSubMenuItem()
        {
            return new AccessoryMacrosKeyPopup
            {
                PopupNewMenuItem = new MenuItem() { MenuName = Properties.Resources.Text_New, MenuCommand = this.PopupNewClickCommand },
                PopupEditMenuItem = new MenuItem() { MenuName = Properties.Resources.Text_Edit, MenuCommand = this.PopupEditClickCommand, MenuEnabled = false },
                PopupAssignMenuItem = new MenuItem() { MenuName = Properties.Resources.Text_Assign, MenuCommand = this.PopupAssignClickCommand },
            };
        }

        public IMenuItem TutorialMenuItem
        {
            get
            {
                return this._tutorialMenuItem;
            }
            set
            {
                SetProperty(ref _tutorialMenuItem, value);
            }
        }

        public IMenuItem TutorialFinishTip
        {
            get
            {
                return this._tutorialFinishTip;
            }
            set
            {
                SetProperty(ref _tutorialFinishTip, value);
            }
        }

        public IMenuItem WarningMessageItem
        {
            get
            {
                return this._warningMsgItem;
            }
            set
            {
                SetProperty(ref _warningMsgItem, value);
            }
        }

        /// <summary>
        /// Set from the layout in SetFootholdVisibility: true for C and L. RightsideVisible is true
        /// for C and R.
        /// </summary>
        public bool LeftsideVisible
        {
            get
            {
                return _leftsideVisible;
            }
            set
            {
                SetProperty(ref _leftsideVisible, value);
            }
        }

        public bool RightsideVisible
        {
            get
            {
                return _rightsideVisible;
            }
            set
            {
                SetProperty(ref _rightsideVisible, value);
            }
        }

        /// <summary>
        /// True blocks Apply both in ApplyButtonClick and by disabling the Apply button in
        /// CheckMouseCanAssign.
        /// </summary>
        public bool CanNotApplyFlag
        {
            get
            {
                return _canNotApplyFlag;
            }
            set
            {
                SetProperty(ref _canNotApplyFlag, value);
            }
        }

        /// <summary>
        /// Raised and lowered around every Apply, Discard and Reset by LoadingStyleChange.
        /// </summary>
        public bool LoadingMaskFlag
        {
            get
            {
                return _loadingMaskFlag;
            }
            set
            {
                SetProperty(ref _loadingMaskFlag, value);
            }
        }

        /// <summary>
        /// Created on first access with CommonButtonClick as its handler, so all three buttons go
        /// through the same loading-mask wrapper.
        /// </summary>
        public CommonActionButtonViewModel CommonActionButton
        {
            get
            {
                if (_commonActionButton == null)
                {
                    _commonActionButton = new CommonActionButtonViewModel(CommonButtonClick, false);
                }
                return _commonActionButton;
            }
        }

        /// <summary>
        /// These command properties create their DelegateCommand on first access and return the
        /// cached instance afterwards, so every bound item shares one command per action.
        /// </summary>
        private DelegateCommand<object> OnMkeyButtonClickCommand
            => _mKeyButtonClickCommand ?? (_mKeyButtonClickCommand = new DelegateCommand<object>(MKeyButtonClick));

        public DelegateCommand<string> MacroLayoutTemplateClickCommand
            => _macroLayoutTemplateClickCommand ?? (_macroLayoutTemplateClickCommand = new DelegateCommand<string>(MacroLayoutTemplateClick));

        public DelegateCommand<string> OnTutorialClickCommand
            => _tutorialClickCommand ?? (_tutorialClickCommand = new DelegateCommand<string>(OnTutorialButtonClick));

        public DelegateCommand<string> OnTutorialTipClickCommand
            => _tutorialTipClickCommand ?? (_tutorialTipClickCommand = new DelegateCommand<string>(OnTutorialTipClick));

        public DelegateCommand<string> OnWarningMessageClickCommand
            => _warningMessageClickCommand ?? (_warningMessageClickCommand = new DelegateCommand<string>(OnWarningMessageClick));

        /// <summary>
        /// Creates the macro parameters.
        /// </summary>
        /// <param name="editType">Type of the edit.</param>
        /// <param name="macroItem">The macro item.</param>
        /// <param name="pkey">The macro key.</param>
        /// <param name="macroList">The macro item list.</param>
        /// <returns>NavigationParameters.</returns>
        private NavigationParameters CreateMacroParameters(AccessoryMacroPopupSubMenuButton editType, AccessoryMacroItem macroItem = null, AccessoryMouseMacrosMkey pkey = null, ObservableCollection<AccessoryMacroItem> macroList = null)
        {
            var paramters = new NavigationParameters();
            // A missing macro item is replaced by a new one with a fresh Guid and the default
            // multi-key type, so the target view always receives an item.
            if (macroItem == null)
            {
                macroItem = new AccessoryMacroItem()
                {
                    Guid = Guid.NewGuid().ToString(),
                    MultiKeyType = AccessoryMultiKeyType.Default,
                };
            }

            // The same storage model instance is passed on, together with the supported macro
            // types and mouse-event recording, so the target view uses this page's store and
            // limits.
            paramters.Add("KeyMacroStorageModel", _storageModel);
            paramters.Add(AccessoryMacroConsts.KeyLaunchFrom, "AccessoryMouseMacroV2Control");
            paramters.Add(AccessoryMacroConsts.KeyMacroItem, macroItem);
            paramters.Add(AccessoryMacroConsts.KeySupportMacroModes, _supportModesParameter);
            paramters.Add(AccessoryMacroConsts.KeySupportMouseEventRecord, true);
            paramters.Add(AccessoryMacroConsts.KeyMacroItemEditType, editType.ToString());
            paramters.Add("DeviceType", AccessoryType.Mouse_McCree.ToString());
            // The key and the list are only added when given. For example, OnCreateNewButtonClick
            // passes no key, so the creator gets no target slot.
            if (pkey != null)
            {
                paramters.Add(AccessoryMacroConsts.KeyMacroKey, pkey);
            }
            if (macroList != null)
            {
                paramters.Add(AccessoryMacroConsts.KeyMacroList, macroList);
            }
            return paramters;
        }

        /// <summary>
        /// CompareAppliedAndCachedSettings is true when nothing changed. With no changes Apply and
        /// Discard are disabled; with any change both are enabled. Reset is always enabled.
        /// CheckMouseCanAssign may disable Apply again afterwards.
        /// </summary>
        protected override void UpdateCommonButtonEnabledStatus()
        {
            var btnEnabled = CompareAppliedAndCachedSettings();
            CommonActionButton.ApplyButton.MenuEnabled = !btnEnabled;
            CommonActionButton.DiscardButton.MenuEnabled = !btnEnabled;
            CommonActionButton.ResetButton.MenuEnabled = true;
        }

        public bool CompareAppliedAndCachedSettings()
        {
            // A layout difference counts as a change on its own, so the list comparison is
            // skipped.
            if (_layoutSetting != _layoutSettingBackup)
            {
                return false;
            }

            // Both lists are serialized and compared as strings. Order and every serialized
            // property count, so the same macros in a different order are treated as a change.
            string str1 = JsonConvert.SerializeObject(_macroListAll);
            string str2 = JsonConvert.SerializeObject(_macroListAllBackup);
            if (!str1.Equals(str2))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the working layout changes here; nothing is saved until Apply. The layout
        /// difference then shows up as an unsaved change and enables Apply and Discard.
        /// </summary>
        private void MacroLayoutTemplateClick(string obj)
        {
            // If parsing fails, layout takes the enum's default value.
            Enum.TryParse(obj, out MouseMacroLayout layout);
            _layoutSetting = layout;

            UpdateCommonButtonEnabledStatus();
            CheckMouseCanAssign();
            SetFootholdVisibility();
        }

        /// <summary>
        /// Sets the side panels from the layout (C shows both, L only left, R only right, any other
        /// value neither), then sets each slot's visibility from the layout's table.
        /// </summary>
        private void SetFootholdVisibility()
        {
            switch(_layoutSetting)
            {
                case MouseMacroLayout.C:
                    this.LeftsideVisible = true;
                    this.RightsideVisible = true;
                    break;
                case MouseMacroLayout.L:
                    this.LeftsideVisible = true;
                    this.RightsideVisible = false;
                    break;
                case MouseMacroLayout.R:
                    this.LeftsideVisible = false;
                    this.RightsideVisible = true;
                    break;
                default:
                    this.LeftsideVisible = false;
                    this.RightsideVisible = false;
                    break;
            }

            // The table row is indexed by slot position, so it must have at least as many entries
            // as MKeyItemCollection (eleven), in the M1 to M11 order the slots are built in.
            var visibleTable = Constants.LayoutVisibleTable[_layoutSetting];
            for (int i = 0; i < this.MKeyItemCollection.Count; i++)
            {
                this.MKeyItemCollection[i].MenuVisibility = visibleTable[i];
            }
        }

        /// <summary>
        /// Reacts only when the changed device's Pid is in the table and maps to Mouse_McCree;
        /// other devices are ignored.
        /// </summary>
        private async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {

            if (DeviceModel.PidTable.ContainsKey(obj.Pid) && DeviceModel.PidTable[obj.Pid] == AccessoryType.Mouse_McCree)
            {
                // The warning view follows the helper's refreshed status: it is shown when the
                // device is neither attached nor wirelessly connected.
                await _infoHelper.UpdateDeviceStatus();
                this.WarningViewVisibility = !_infoHelper.IsPhysicalAttachedOrWirelessConnected;
            }
        }

        /// <summary>
        /// Any open delete confirmation is hidden on every wireless report.
        /// </summary>
        private void WirelessStatusChange(object sender, object msg)
        {
            ConfirmDialogVM.DialogContent.MenuVisibility = false;
            // A message that is null or not a WirelessInfo is treated as disconnected, so the
            // warning view is shown.
            var wirelessInfo = msg as WirelessInfo;
            bool connected = (wirelessInfo != null && wirelessInfo.IsConnected);

            this.WarningViewVisibility = !connected;
        }

        /// <summary>
        /// Opens the key popup for the clicked slot and decides whether Edit is offered.
        /// </summary>
        private void MKeyButtonClick(object obj)
        {
            // The slot index is the MKey value minus one, which depends on MKeyItemCollection
            // being built in M1 to M11 order. Values below one fail the check and nothing happens.
            int buttonIndex = (int)((MKey)obj) - 1;
            if (buttonIndex >= 0)
            {
                AccessoryMouseMacrosMkey mKeyItem = this.MKeyItemCollection[buttonIndex];

                if (mKeyItem.MacrokeyData != null)
                {
                    this.PkeyPopupMenu.MenuName = mKeyItem.MacrokeyData.Name;
                }
                else
                {
                    this.PkeyPopupMenu.MenuName = Resources.Accessory_MacroAssign_Text_Default;
                }
                // The popup is shown before the Edit check below, so it appears even when the
                // method returns early.
                PkeyPopupMenu.MenuVisibility = true;

                this.PkeyPopupSubMenu.MacrokeyData = mKeyItem.MacrokeyData;

                string pkey = mKeyItem.Key.ToString();

                this.PkeyPopupSubMenu.AssignedKey = mKeyItem;

                // Unassigned slots hold empty key data with no applied buttons, so they always
                // land here with Edit disabled.
                if (mKeyItem.MacrokeyData == null
                    || mKeyItem.MacrokeyData.AppliedButtons == null || mKeyItem.MacrokeyData.AppliedButtons.Count == 0)
                {
                    this.PkeyPopupSubMenu.PopupEditMenuItem.MenuEnabled = false;
                    return;
                }

                // Edit stays enabled only when the macro lists this slot's key and is not a
                // preset. A preset macro applied to the key gives false, so presets cannot be
                // edited from the popup.
                bool? enabled = mKeyItem.MacrokeyData?.AppliedButtons.Contains(pkey);
                if (enabled == true && mKeyItem.MacrokeyData.IsPresetMacro)
                {
                    enabled = false;
                }
                this.PkeyPopupSubMenu.PopupEditMenuItem.MenuEnabled = enabled ?? false;
            }
        }

        /// <summary>
        /// Called from the list's Add button. No slot is passed, so the new macro is not tied to a
        /// key.
        /// </summary>
        private void OnCreateNewButtonClick(string obj)
        {
            _regionManager.RequestNavigate(RegionNames.EntireRegion, "MacroCreatorControl",
                CreateMacroParameters(AccessoryMacroPopupSubMenuButton.New, null, null, _macroListAll));
        }

        private void OnTutorialButtonClick(string obj)
        {
            NavigationParameters paramters = new NavigationParameters();
            // Only the launch source is passed, so the tutorial view knows to return to this page.
            paramters.Add(AccessoryMacroConsts.KeyLaunchFrom, "AccessoryMouseMacroV2Control");

            _regionManager.RequestNavigate(
                RegionNames.EntireRegion,
                "MacroTutorialControlV3",
                paramters);
        }

        /// <summary>
        /// Dismisses the "you can replay the tutorial" tip that OnNavigatedTo shows after the
        /// tutorial.
        /// </summary>
        private void OnTutorialTipClick(string obj)
        {
            TutorialFinishTip.MenuVisibility = false;
        }

        /// <summary>
        /// Dismisses the three-buttons-per-macro warning that DoAssignFailedCommand shows.
        /// </summary>
        private void OnWarningMessageClick(object obj)
        {
            WarningMessageItem.MenuVisibility = false;
        }

        private DelegateCommand<string> PopupNewClickCommand
            => this._popupNewClickCommand ?? (this._popupNewClickCommand = new DelegateCommand<string>(this.PopupNewButtonClick));

        private DelegateCommand<string> PopupEditClickCommand
          => this._popupEditClickCommand ?? (this._popupEditClickCommand = new DelegateCommand<string>(this.PopupEditButtonClick));

        private DelegateCommand<string> PopupAssignClickCommand
          => this._popupAssignClickCommand ?? (this._popupAssignClickCommand = new DelegateCommand<string>(this.PopupAssignButtonClick));

        private AccessoryMouseMacrosMkey GetMouseMacroKeyItem(MKey type, AccessoryMacroPhysicalButton key, AccessoryMacroItem data, double top, double right, bool visible = true)
        {
            // The style key is built from the slot type, for example MKey.M4 gives
            // "M4InfoDisplayStyleV2". OnMacroListDataDrag builds the same key to restore the style
            // after a drag.
            string vmDefinition = $"{type}InfoDisplayStyleV2";
            // MenuTop and MenuRight place the slot on the canvas. The fixed 112 by 88 size is also
            // the hit area that OnMacroListDataDrag tests drops against.
            return new AccessoryMouseMacrosMkey(this._analyticsService)
            {
                Type = type,
                MKeyButtonCommand = this.OnMkeyButtonClickCommand,
                MacrokeyData = data,
                ViewModelDisplayStyle = MouseMacroResourceHelper.ResourceDictionary[vmDefinition] as Style,
                Key = key,
                AssignTextStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyNameStyle"] as Style,
                MenuVisibility = visible,
                MenuRight = right,
                MenuTop = top,
                MenuWidth = 112,
                MenuHeight = 88,
            };
        }

        private ObservableCollection<AccessoryMouseMacrosMkey> GetDefaultMouseMacroInfoCollection()
        {
            // List position must follow M1 to M11. MKeyButtonClick maps MKey minus one to an
            // index, and SetFootholdVisibility indexes the layout table by position.
            return new ObservableCollection<AccessoryMouseMacrosMkey>
            {
                GetMouseMacroKeyItem(MKey.M1, AccessoryMacroPhysicalButton.Mouse_McCree_M1, EmptyMKeyData.Clone() as AccessoryMacroItem, 40, 475, true),
                GetMouseMacroKeyItem(MKey.M2, AccessoryMacroPhysicalButton.Mouse_McCree_M2, EmptyMKeyData.Clone() as AccessoryMacroItem, 40, 187, true),

                GetMouseMacroKeyItem(MKey.M3, AccessoryMacroPhysicalButton.Mouse_McCree_M3, EmptyMKeyData.Clone() as AccessoryMacroItem, 64,  330, true),
                GetMouseMacroKeyItem(MKey.M4, AccessoryMacroPhysicalButton.Mouse_McCree_M4, EmptyMKeyData.Clone() as AccessoryMacroItem, 144,  547, true),
                GetMouseMacroKeyItem(MKey.M5, AccessoryMacroPhysicalButton.Mouse_McCree_M5, EmptyMKeyData.Clone() as AccessoryMacroItem, 144,  115, true),
                GetMouseMacroKeyItem(MKey.M6, AccessoryMacroPhysicalButton.Mouse_McCree_M6, EmptyMKeyData.Clone() as AccessoryMacroItem, 238,  547, true),
                GetMouseMacroKeyItem(MKey.M7, AccessoryMacroPhysicalButton.Mouse_McCree_M7, EmptyMKeyData.Clone() as AccessoryMacroItem, 238,  115, true),

                GetMouseMacroKeyItem(MKey.M8, AccessoryMacroPhysicalButton.Mouse_McCree_M8, EmptyMKeyData.Clone() as AccessoryMacroItem, 342,  515, true),
                GetMouseMacroKeyItem(MKey.M9, AccessoryMacroPhysicalButton.Mouse_McCree_M9, EmptyMKeyData.Clone() as AccessoryMacroItem, 438,  515, true),

                GetMouseMacroKeyItem(MKey.M10, AccessoryMacroPhysicalButton.Mouse_McCree_M10, EmptyMKeyData.Clone() as AccessoryMacroItem, 342,  147, true),
                GetMouseMacroKeyItem(MKey.M11, AccessoryMacroPhysicalButton.Mouse_McCree_M11, EmptyMKeyData.Clone() as AccessoryMacroItem, 438,  147, true),
            };
        }

        public ObservableCollection<IMenuItem> GetMacroLayoutMenuCollection()
        {
            // The three layout buttons share one group name, and only L starts checked, matching
            // the L fallback of LoadMacroLayoutSetting. MenuName and MenuData equal the enum
            // names, so UpdateLayoutButtonUI can match by name and MacroLayoutTemplateClick can
            // parse MenuData.
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = nameof(MouseMacroLayout.L),
                    MenuCommand = this.MacroLayoutTemplateClickCommand,
                    MenuData = nameof(MouseMacroLayout.L),
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["LayoutModeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = true,
                    MenuGroupName = "AccessoryMacroV2Layout",
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_left_unchecked.png",
                    MenuImagePressed = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_left_checked.png",
                    AutomationPropertyName = Properties.Resources.Text_Layout + "1",
                },

                new MenuItem()
                {
                    MenuName = nameof(MouseMacroLayout.C),
                    MenuCommand = this.MacroLayoutTemplateClickCommand,
                    MenuData = nameof(MouseMacroLayout.C),
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["LayoutModeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryMacroV2Layout",
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_center_unchecked.png",
                    MenuImagePressed = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_center_checked.png",
                    AutomationPropertyName = Properties.Resources.Text_Layout + "2",
                },

                new MenuItem()
                {
                    MenuName = nameof(MouseMacroLayout.R),
                    MenuCommand = this.MacroLayoutTemplateClickCommand,
                    MenuData = nameof(MouseMacroLayout.R),
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["LayoutModeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryMacroV2Layout",
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_right_unchecked.png",
                    MenuImagePressed = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_right_checked.png",
                    AutomationPropertyName = Properties.Resources.Text_Layout + "3",
                },
            };
        }

        private IMenuItem GetTutorialMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Tutorial,
                MenuCommand = this.OnTutorialClickCommand,
            };
        }

        private IMenuItem GetTutorialFinishTip()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Tutorilal_YouCanReplayTutorial,
                MenuCommand = this.OnTutorialTipClickCommand,
                MenuVisibility = false,
                MenuData = Properties.Resources.Text_GotIt
            };
        }

        /// <summary>
        /// Starts hidden at zero offset. DoAssignFailedCommand sets per-key offsets before showing
        /// it.
        /// </summary>
        public IMenuItem GetWarningMessageItem()
        {
            return new PopupMenuItem()
            {
                MenuVisibility = false,
                MenuDescription = Resources.Text_CanAssignThreeButtonPerMacro,
                MenuConfirmText = Resources.Text_GotIt,
                MenuCommand = this.OnWarningMessageClickCommand,
                MenuName = string.Empty,
                VerticalOffset = 0,
                HorizontalOffset = 0,
            };
        }

        private void OnMacroListBottomButtonClick(MenuItem menuItem)
        {
            // The bottom button is found by parsing the menu item's string form; only Add triggers
            // an action.
            Enum.TryParse(menuItem.ToString(), out AccessoryProfileListBottomButtons button);
            if (button == AccessoryProfileListBottomButtons.Add)
            {
                OnCreateNewButtonClick(null);
            }
        }

        /// <summary>
        /// A click on a list row opens the creator to edit that macro. A null item or a preset
        /// macro does nothing.
        /// </summary>
        private void OnMacroListDataClick(OmenListDataMenuItem menuItem)
        {
            if (menuItem == null)
            {
                return;
            }
            var macroItem = menuItem.RawData as AccessoryMacroItem;
            if (macroItem.IsPresetMacro)
            {
                return;
            }

            // Finds the first slot that shows this macro, so the creator gets the key it is
            // assigned to; the key stays null for an unassigned macro.
            AccessoryMouseMacrosMkey mkey = null;
            foreach (var item in this.MKeyItemCollection)
            {
                if (macroItem.Guid == item.MacrokeyData?.Guid)
                {
                    mkey = item;
                    break;
                }
            }
            _regionManager.RequestNavigate(RegionNames.EntireRegion, "MacroCreatorControl",
                CreateMacroParameters(AccessoryMacroPopupSubMenuButton.Edit, macroItem, mkey, _macroListAll));
        }

        /// <summary>
        /// Handles the row hover buttons. UpdateCommonButtonEnabledStatus runs after each action.
        /// For Delete it runs before the user answers, and DeleteButtonClick updates the buttons
        /// again after an actual deletion.
        /// </summary>
        private async void OnMacroListDataHoverButtonClick(OmenListDataHoverButton button, OmenListDataMenuItem dataItem)
        {
            switch (button)
            {
                case OmenListDataHoverButton.Rename:
                    await RenameButtonClick(dataItem);
                    break;
                case OmenListDataHoverButton.Duplicate:
                    // The working item found by Guid is cloned, and DuplicateButtonClick then
                    // gives the clone a new name and Guid.
                    await DuplicateButtonClick(_macroListAll.FirstOrDefault(x => x.Guid == dataItem.MenuData).Clone() as AccessoryMacroItem);
                    break;
                case OmenListDataHoverButton.Delete:
                    ConfirmDialogVM.DialogContent.MenuVisibility = true;
                    // A new callback replaces the previous one each time, so only the row that
                    // opened the dialog is affected.
                    ConfirmDialogVM.CallbackCommand = new DelegateCommand<string>(async (obj) =>
                    {
                        // Only "OK" deletes the row and the macro; any other answer just closes
                        // the dialog.
                        if (obj.Equals("OK"))
                        {
                            this.MacroListControl.DeleteData(dataItem);

                            await DeleteButtonClick(dataItem.MenuData);
                        }
                        ConfirmDialogVM.DialogContent.MenuVisibility = false;
                    });
                    break;
                case OmenListDataHoverButton.Favorite:
                    // The Favorite group is updated from the row's flag first; FavoriteButtonClick
                    // then flips the macro's own flag and saves it.
                    SetFavoriteData(dataItem);

                    await FavoriteButtonClick(_macroListAll.FirstOrDefault(x => x.Guid == dataItem.MenuData));
                    break;
            }
            UpdateCommonButtonEnabledStatus();
        }

        /// <summary>
        /// Handles dragging a macro row onto a slot. On Begin every slot switches to the drop
        /// style, and on End each gets its type style back. On each call the pointer is hit-tested
        /// against every slot's rectangle, to highlight the slot under the pointer or to assign on
        /// drop.
        /// </summary>
        private void OnMacroListDataDrag(DragState state, MouseEventArgs args, OmenListDataMenuItem menuItem)
        {
            if (state == DragState.Begin)
            {
                foreach (var mkey in this.MKeyItemCollection)
                {
                    string visibleStyleAssgin = "InfoDropableStyle";
                    mkey.ViewModelDisplayStyle = MouseMacroResourceHelper.ResourceDictionary[visibleStyleAssgin] as Style;
                }
            }
            else if (state == DragState.End)
            {
                foreach (var mkey in this.MKeyItemCollection)
                {
                    string visibleStyleAssgin = $"{mkey.Type}InfoDisplayStyleV2";
                    mkey.ViewModelDisplayStyle = MouseMacroResourceHelper.ResourceDictionary[visibleStyleAssgin] as Style;
                }
            }

            // The pointer position is translated into the coordinate space of the view captured in
            // InitialProfileList, where the slot rectangles below are laid out.
            var floatItem = args.Source as FrameworkElement;
            var pointInView = floatItem.TranslatePoint(args.GetPosition(floatItem), _thisControl);

            var mainGrid = Core.UI.Common.Utilities.ViewFinder.FindParent<FrameworkElement>(floatItem, "MainGrid");
            if (mainGrid != null)
            {
                // The left shift is recomputed from the main grid's width. For a width of 1400 it
                // is (1400 - 1200) / 2 + 1128 = 1228.
                Constants.MainGridToMacroKeyCanvasLeftShift = (mainGrid.ActualWidth - 1200) / 2 + 1128;
            }

            foreach (var pkey in this.MKeyItemCollection)
            {
                // Slots are placed from the right. With a shift of 1228, M1 (right 475, top 40)
                // covers x from 753 to 865 and y from the top shift plus 40, 88 pixels tall.
                Rect pkeyArea = new Rect(Constants.MainGridToMacroKeyCanvasLeftShift - pkey.MenuRight,
                    Constants.MainGridToMacroKeyCanvasTopShift + pkey.MenuTop,
                    pkey.MenuWidth,
                    pkey.MenuHeight);

                // Highlight only while dragging; on End every slot goes back to the normal brush.
                bool find = pkeyArea.Contains(pointInView) && state != DragState.End;
                pkey.MenuBackgroundColor = find ? Constants.PkeySettingHoverBrush : Constants.PkeySettingNormalBrush;

                // A drop counts only on a visible slot, so slots hidden by the current layout
                // cannot receive a macro.
                if (pkeyArea.Contains(pointInView) && state == DragState.End && pkey.MenuVisibility)
                {
                    // Dropping a macro on a key it already has stops without any change.
                    if (((AccessoryMacroItem)menuItem.RawData).AppliedButtons.Contains(pkey.Key.ToString()))
                    {
                        // Abort
                        break;
                    }

                    var eventArgs = new UpdateMacroListEventArgs();
                    // A macro holds at most three keys. A fourth drop raises AssignFailed with the
                    // slot's key and leaves the macro unchanged; otherwise the key is added and
                    // AssignMacro passes the macro on.
                    if (((AccessoryMacroItem)menuItem.RawData).AppliedButtons.Count >= 3)
                    {
                        eventArgs.Command = Commands.AssignFailed;
                        eventArgs.Data = pkey.Key;
                    }
                    else
                    {
                        ((AccessoryMacroItem)menuItem.RawData).AppliedButtons.Add(pkey.Key.ToString());

                        eventArgs.Command = Commands.AssignMacro;
                        eventArgs.Data = menuItem.RawData;
                    }
                    // Drops go through the same handler as events from the assign view, so the
                    // list and slots are refreshed the same way.
                    OnReceiveUpdateMacroListEvent(eventArgs);

                    // The first slot hit takes the drop; later slots are not checked.
                    break;
                }
            }

            // The dragged copy follows the pointer, shifted 40 pixels to the left.
            MacroListControl.DataList.DraggedData.DraggedMargin = new Thickness(pointInView.X - 40, pointInView.Y, 0, 0);
        }

        /// <summary>
        /// Renames a macro from the list row's edited name.
        /// </summary>
        protected override async Task RenameButtonClick(OmenListDataMenuItem obj)
        {
            // The rename is reverted if the name is blank, equals the default text, or matches any
            // existing macro name, including the macro's own current name.
            if (string.IsNullOrEmpty(obj.MenuName) || string.IsNullOrWhiteSpace(obj.MenuName) ||
                _macroListAll.Any(x => x.Name.Equals(obj.MenuName)) ||
                obj.MenuName.Equals(Resources.Accessory_MacroAssign_Text_Default))
            {
                // Rejected names put the row back to the macro's stored name.
                obj.MenuName = ((AccessoryMacroItem)obj.RawData).Name;
            }
            else
            {
                var macroItem = (AccessoryMacroItem)obj.RawData;
                macroItem.Name = obj.MenuName;

                // Each slot holding one of the macro's keys is pointed at the renamed item so its
                // label updates at once.
                foreach (var pkey in this.MKeyItemCollection)
                {
                    string pkeyStr = pkey.Key.ToString();
                    if (macroItem.AppliedButtons.Contains(pkeyStr))
                    {
                        if (pkey.MacrokeyData != null)
                        {
                            pkey.MacrokeyData.Name = macroItem.Name;
                        }
                        pkey.MacrokeyData = macroItem;
                    }
                }
                // The rename is saved to storage immediately. On success the name is copied into
                // the backup item too, so a rename alone does not count as an unsaved change.
                bool ret = await _storageModel.SaveMacroItemAsync(macroItem, false);
                if (ret)
                {
                    var index = GetMacroItemIndex(_macroListAll, macroItem);
                    if (index > -1)
                    {
                        int backupIndex = GetMacroItemIndex(_macroListAllBackup, macroItem);
                        if (backupIndex > -1)
                        {
                            _macroListAllBackup[backupIndex].Name = macroItem.Name;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Names the copy by adding "(n)" with the lowest n not already used, keeping the whole
        /// name at most 18 characters. "Macro" gives "Macro(1)", or "Macro(2)" if that is taken. A
        /// 17-character name plus "(1)" would be 20, so its last two characters are dropped to give
        /// 15 + 3 = 18.
        /// </summary>
        private async Task DuplicateButtonClick(AccessoryMacroItem macroItem)
        {
            int duplicateIndex = 1;
            string newName = string.Empty;
            while (true)
            {
                newName = $"({duplicateIndex})";
                if (macroItem.Name.Length + newName.Length > 18)
                {
                    var excessLength = macroItem.Name.Length + newName.Length - 18;
                    newName = macroItem.Name.Remove(macroItem.Name.Length - excessLength, excessLength) + newName;
                }
                else
                {
                    newName = macroItem.Name + newName;
                }

                if (!_macroListAll.Any(x => x.Name.Equals(newName)))
                {
                    break;
                }
                duplicateIndex++;
            }

            // The copy gets a new identity and starts unassigned, custom and not a favorite.
            macroItem.Guid = Guid.NewGuid().ToString();
            macroItem.AppliedButtons.Clear();
            macroItem.Name = newName;
            macroItem.PresetCategory = null;
            macroItem.IsFavorite = false;

            // The copy goes into the working list and, as a clone, into the backup, and is saved
            // at once, so duplicating does not count as an unsaved change.
            _macroListAll.Add(macroItem);
            _macroListAllBackup.Add(macroItem.Clone() as AccessoryMacroItem);

            await _storageModel.SaveMacroItemAsync(macroItem, false);
            this.MacroListControl.AddData(AccessoryMacroCategory.Custom.ToString(), macroItem.Name, macroItem.Guid,
                new ObservableCollection<string>() { "All" },
                null, true, _macroListAll[_macroListAll.Count - 1], true, true, true);

            // Checks the list control's first top button after the row is added.
            this.MacroListControl.TopButtonCollection[0].MenuChecked = true;
        }

        /// <summary>
        /// Deletes a macro at once, without waiting for Apply.
        /// </summary>
        private async Task DeleteButtonClick(string macroGuid)
        {
            _macroListAll.Remove(_macroListAll.FirstOrDefault(x => x.Guid == macroGuid));

            // The applied table is reloaded before it is queried, so the device reset below covers
            // the keys stored for this Guid.
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();
            // Each stored key of this macro is reset on the device through the Mouse_McCree
            // hardware index table.
            foreach (AccessoryMacroPhysicalButton key in _storageModel.AppliedButtonHelper.GetAppliedButtonsByGUIDForDevice(macroGuid, AccessoryType.Mouse_McCree, true))
            {
                await _hidCommandModel.SetKeyToDefault(Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper.MacroHardwareIndexTable[AccessoryType.Mouse_McCree][key]);
            }

            // Removing the macro from the backup as well keeps the deletion from showing up as an
            // unsaved change.
            var macro = _macroListAllBackup.FirstOrDefault(x => x.Guid == macroGuid);
            _macroListAllBackup.Remove(macro);

            await _storageModel.DeleteMacroItemAsync(macro);

            // Slots that showed the deleted macro fall back to empty key data.
            UpdatePkeyButtonCollectionData();
            UpdateCommonButtonEnabledStatus();
        }

        /// <summary>
        /// Flips the favorite flag on the working item and mirrors it into the backup by Guid, so
        /// favoriting does not count as an unsaved change, then saves at once.
        /// </summary>
        private async Task FavoriteButtonClick(AccessoryMacroItem macroItem)
        {
            macroItem.IsFavorite = !macroItem.IsFavorite;
            var index = GetMacroItemIndex(_macroListAllBackup, macroItem);
            if (index > -1)
            {
                _macroListAllBackup[index].IsFavorite = macroItem.IsFavorite;
            }

            await this._storageModel.SaveMacroItemAsync(macroItem, false);

            UpdatePkeyButtonCollectionData();
        }

        /// <summary>
        /// Finds the Favorite group by its MenuData and adds or removes the row according to its
        /// flag. The Contains checks keep the row from being added twice or removed when absent.
        /// </summary>
        private void SetFavoriteData(OmenListDataMenuItem dataItem)
        {
            var favButton = MacroListControl.DataList.DataCollection.FirstOrDefault(x => x.TopLevelMenuItem.MenuData == AccessoryMacroCategory.Favorite.ToString());

            if (dataItem.IsFavorite)
            {
                if (!favButton.SecondLevelMenuCollection.Contains(dataItem))
                {
                    favButton.SecondLevelMenuCollection.Add(dataItem);
                }
            }
            else
            {
                if (favButton.SecondLevelMenuCollection.Contains(dataItem))
                {
                    favButton.SecondLevelMenuCollection.Remove(dataItem);
                }
            }
        }

        /// <summary>
        /// Runs on every navigation to this page, both on first entry and on return from the
        /// creator, assign or tutorial views.
        /// </summary>
        public new async void OnNavigatedTo(NavigationContext navigationContext)
        {
            await this._infoHelper.UpdateDeviceStatus();
            this._infoHelper.RegisterEvents();
            this.WarningViewVisibility = !_infoHelper.IsPhysicalAttachedOrWirelessConnected;

            // The Contains check keeps the handler from being subscribed twice across repeated
            // navigations.
            if (!OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Subscribe(OnReceiveUpdateMacroListEvent);
            }

            // When parameters are present, the page is returning from another view: the returned
            // macro is merged into the loaded lists instead of reloading everything.
            NavigationParameters paramters = navigationContext.Parameters;
            if (!string.IsNullOrEmpty(paramters.ToString()))
            {
                Enum.TryParse(paramters["EditType"] as string, out AccessoryMacroPopupSubMenuButton popUpEditType);
                var macroItem = (AccessoryMacroItem)paramters["MacroItem"];

                if (macroItem != null)
                {
                    var index = GetMacroItemIndex(_macroListAll, macroItem);
                    var backupMacroItem = macroItem.Clone() as AccessoryMacroItem;
                    // New adds the macro only when its Guid is not in the list. Its backup copy
                    // has no keys, so a new assignment shows as an unsaved change. Edit replaces
                    // the working item by Guid, and the backup takes the edited content but keeps
                    // its previous keys, so only key changes count as unsaved.
                    switch (popUpEditType)
                    {
                        case AccessoryMacroPopupSubMenuButton.New:
                            if (index == -1)
                            {
                                backupMacroItem.AppliedButtons.Clear();
                                this._macroListAll.Add(macroItem);
                                this._macroListAllBackup.Add(backupMacroItem);
                            }
                            break;
                        case AccessoryMacroPopupSubMenuButton.Edit:
                            if (index >= 0)
                            {
                                this._macroListAll[index] = macroItem;
                                var backupIndex = GetMacroItemIndex(_macroListAllBackup, macroItem);
                                if (backupIndex >= 0)
                                {
                                    backupMacroItem.AppliedButtons = this._macroListAllBackup[backupIndex].AppliedButtons;
                                    this._macroListAllBackup[backupIndex] = backupMacroItem;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Rebuilds the list rows and slots, then updates buttons and the apply check in
                // the same order as ModuleOnNavigatedInit.
                this.InitialProfileList();
                UpdateCommonButtonEnabledStatus();
                CheckMouseCanAssign();

                // On return from the tutorial, the replay tip is shown only if the tutorial had
                // not been finished before; the finish state is then saved.
                if (paramters["Tutorial"] is bool value)
                {
                    if (!_storageModel.GetTutorialFinishState(AccessoryMacroFilter.Mouse))
                    {
                        this.TutorialFinishTip.MenuVisibility = true;
                    }

                    _storageModel.SaveTutorialFinishState(AccessoryMacroFilter.Mouse, value);
                }
            }
            else
            {
                // Without parameters the page loads fully from storage, and the tutorial opens
                // automatically until it has been finished.
                await ModuleOnNavigatedInit();

                if (!_storageModel.GetTutorialFinishState(AccessoryMacroFilter.Mouse))
                {
                    OnTutorialButtonClick(string.Empty);
                }
            }
            // Registered on each navigation and unregistered in OnNavigatedFrom, so the handler is
            // active only while the page is shown.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);

            string trackId = System.Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackView(trackId, GaConstants.ScreenName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackId + ", ViewData=" + GaConstants.ScreenName);
        }

        /// <summary>
        /// Always true, so Prism reuses this instance on every navigation and the working state
        /// lives on across views.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Writes the working list to the device and storage.
        /// </summary>
        public async Task DoAllMacroKeyApply(ObservableCollection<AccessoryMacroItem> list, ObservableCollection<AccessoryMacroItem> originalList)
        {
            // Collects every key that still gets a macro after layout filtering. Any McCree key
            // not in this list is reset to default below.
            List<string> targetButtonCollection = new List<string>();

            foreach (var item in list)
            {
                if (item.AppliedButtons.Count > 0 && item.AppliedButtons != null)
                {
                    AccessoryMacroItem tmp = item.Clone() as AccessoryMacroItem;

                    // The layout hides some keys. With L, M10 and M11 are left out; with R, M8 and
                    // M9. For example, with L a macro on M1 and M10 is written for M1 only, and
                    // M10 is then reset.
                    foreach (string key_name in item.AppliedButtons)
                    {
                        if (_layoutSetting == MouseMacroLayout.L) // Exclude M10 & M11
                        {
                            if (key_name == nameof(AccessoryMacroPhysicalButton.Mouse_McCree_M10) || key_name == nameof(AccessoryMacroPhysicalButton.Mouse_McCree_M11))
                            {
                                tmp.AppliedButtons.Remove(key_name);
                                continue;
                            }
                        }
                        if (_layoutSetting == MouseMacroLayout.R) // Exclude M8 & M9
                        {
                            if (key_name == nameof(AccessoryMacroPhysicalButton.Mouse_McCree_M8) || key_name == nameof(AccessoryMacroPhysicalButton.Mouse_McCree_M9))
                            {
                                tmp.AppliedButtons.Remove(key_name);
                                continue;
                            }
                        }

                        targetButtonCollection.Add(key_name);
                    }

                    // The filtered clone is written to the device, not the item itself, so the
                    // stored item keeps all its keys.
                    await new AccessoryMacroHIDCommandModelV2(AccessoryType.Mouse_McCree).WriteAsync(tmp);
                }
                // Every item is saved, assigned or not.
                await _storageModel.SaveMacroItemAsync(item, true);
            }

            // Macros present in the original list but missing from the working list, matched by
            // Guid, are deleted from storage.
            foreach (var item in originalList)
            {
                if (list.FirstOrDefault(x => x.Guid.ToString().Equals(item.Guid)) == null)
                {
                    await _storageModel.DeleteMacroItemAsync(item);
                }
            }

            var convertTable = Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper.MacroHardwareIndexTable[AccessoryType.Mouse_McCree];
            foreach (var button in AccessoryMacroConsts.AllButtonCollection_McCree)
            {
                string button_string = button.ToString();
                // Keys with no macro that have a hardware index are reset on the device and
                // removed from the applied table.
                if (!targetButtonCollection.Any(x => x.Equals(button_string)) && convertTable.ContainsKey(button))
                {
                    await _hidCommandModel.SetKeyToDefault(convertTable[button]);
                    _storageModel.AppliedButtonHelper.DeleteAppliedButton(button);
                }
            }

            _storageModel.AppliedButtonHelper.ReloadAppliedTable();

            // Flash storage of every McCree key happens only when the current profile is the
            // default one.
            if (Features.Services.Profiles.Common.ProfileService.ProfileManager.Instance.CurrentProfile.IsDefault)
            {
                await StoreAppliedButtonsToflash(AccessoryMacroConsts.AllButtonCollection_McCree);
            }
        }

        /// <summary>
        /// Reverses the registrations made in OnNavigatedTo.
        /// </summary>
        public new void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this._infoHelper.UnRegisterEvents();

            if (OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Unsubscribe(OnReceiveUpdateMacroListEvent);
            }

            OmenHwndSourceHook.Instance.UnRegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }

        /// <summary>
        /// Wraps Apply, Discard and Reset in the loading mask and wait cursor.
        /// </summary>
        private async Task CommonButtonClick(object obj)
        {
            await LoadingStyleChange(true);
            // The parameter must be the name of a CommonButtonAction; Enum.Parse throws on any
            // other string.
            switch ((CommonButtonAction)System.Enum.Parse(typeof(CommonButtonAction), obj as string))
            {
                case CommonButtonAction.Apply:
                    await ApplyButtonClick();
                    break;
                case CommonButtonAction.Discard:
                    await DiscardChangeButtonClick();
                    break;
                case CommonButtonAction.Reset:
                    await RestoreToDefaultButtonClick();
                    break;
                default:
                    break;
            }
            await LoadingStyleChange(false);
        }

        /// <summary>
        /// Receives results from the assign view through the event bus and from drops in
        /// OnMacroListDataDrag.
        /// </summary>
        private void OnReceiveUpdateMacroListEvent(UpdateMacroListEventArgs eventArgs)
        {
            switch (eventArgs.Command)
            {
                // Assign and default both rebuild the list and slots and re-check buttons.
                // DoAssignMacroCommand is async void, but its list updates all happen before its
                // first await, so the rebuild sees them.
                case Commands.AssignMacro:
                    DoAssignMacroCommand((AccessoryMacroItem)eventArgs.Data);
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

                // A failed assignment changes no data; it only shows the warning.
                case Commands.AssignFailed:
                    DoAssignFailedCommand((AccessoryMacroPhysicalButton)eventArgs.Data);
                    break;
            }
        }

        /// <summary>
        /// Merges an assigned macro into the working list.
        /// </summary>
        private async void DoAssignMacroCommand(AccessoryMacroItem macroItem, bool writeDevice = true)
        {
            // A macro with no keys is ignored.
            if (macroItem.AppliedButtons == null || macroItem.AppliedButtons.Count == 0)
            {
                return;
            }

            // Remove same key in old macro item
            if (_macroListAll != null)
            {
                // Each of this macro's keys is removed from every other macro, so a key holds at
                // most one macro.
                foreach (AccessoryMacroItem tmpMacroItem in _macroListAll)
                {
                    foreach (string buttonKey in macroItem.AppliedButtons)
                    {
                        if (tmpMacroItem.Guid != macroItem.Guid)
                        {
                            tmpMacroItem.AppliedButtons.Remove(buttonKey);
                        }
                    }
                }
            }

            // An unknown macro is added with a backup copy that has no keys, so its assignment
            // shows as an unsaved change. A known macro is written to the device for each key the
            // stored applied table lists for its Guid.
            var index = GetMacroItemIndex(_macroListAll, macroItem);
            if (index < 0)
            {
                _macroListAll.Add(macroItem);
                AccessoryMacroItem backup = macroItem.Clone() as AccessoryMacroItem;
                backup.AppliedButtons.Clear();
                _macroListAllBackup.Add(backup);
            }
            else
            {
                List<AccessoryMacroPhysicalButton> appliedButtonList = _storageModel.AppliedButtonHelper.GetAppliedButtonsByGUIDForDevice(macroItem.Guid, AccessoryType.Mouse_McCree, true);
                foreach (AccessoryMacroPhysicalButton button in appliedButtonList)
                {
                    await _hidCommandModel.WriteAsync(macroItem, button);
                }
            }
        }

        /// <summary>
        /// Stores the macro of each listed button that has a hardware index into flash; buttons
        /// without one are skipped.
        /// </summary>
        private async Task StoreAppliedButtonsToflash(List<AccessoryMacroPhysicalButton> appliedButtons)
        {
            foreach (AccessoryMacroPhysicalButton button in appliedButtons)
            {
                if (Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper.MacroHardwareIndexTable[AccessoryType.Mouse_McCree].ContainsKey(button))
                {
                    byte btn = Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper.MacroHardwareIndexTable[AccessoryType.Mouse_McCree][button];
                    await _hidCommandModel.StoreMacroToFlash(btn);
                }
            }
        }

        /// <summary>
        /// Unassigns the key from every macro in the working list. The device is only updated by
        /// the next Apply.
        /// </summary>
        private void DoAssignDefaultCommand(AccessoryMacroPhysicalButton key)
        {
            foreach (AccessoryMacroItem macroKey in _macroListAll)
            {
                if (macroKey.AppliedButtons.Contains(key.ToString()))
                {
                    macroKey.AppliedButtons.Remove(key.ToString());
                }
            }
        }

        /// <summary>
        /// Shows the warning next to the failed key on a background thread that is started here and
        /// not waited for.
        /// </summary>
        private void DoAssignFailedCommand(AccessoryMacroPhysicalButton pkey)
        {
            Thread t1 = new Thread(
                () =>
                {
                    // Keys without both offsets show no warning.
                    if (!Constants.WarningOffset_Vertical.ContainsKey(pkey)
                        || !Constants.WarningOffset_Horizontal.ContainsKey(pkey))
                    {
                        return;
                    }
                    (this.WarningMessageItem as PopupMenuItem).VerticalOffset = Constants.WarningOffset_Vertical[pkey];
                    (this.WarningMessageItem as PopupMenuItem).HorizontalOffset = Constants.WarningOffset_Horizontal[pkey];

                    this.WarningMessageItem.MenuVisibility = true;
                 })
            { IsBackground = true };
            t1.Start();
        }

        /// <summary>
        /// Check apply buttone disable condition
        /// </summary>
        private void CheckMouseCanAssign()
        {
            // Apply is allowed only if the visible slots provide both a left click and a right
            // click. mkey_m10 collects left-click providers and mkey_m11 right-click providers. An
            // unassigned M1 (no data or the default name) counts as left, an unassigned M2 counts
            // as right, and any slot holding a Mouse macro with the left or right button action
            // counts too. For example, giving M1 a keyboard macro with no left-button macro
            // elsewhere leaves mkey_m10 empty and blocks Apply.
            var layout = _layoutSetting;
            var mkey_m10 = new List<AccessoryMacroPhysicalButton>();
            var mkey_m11 = new List<AccessoryMacroPhysicalButton>();
            foreach (var item in MKeyItemCollection)
            {
                // Slots hidden by the layout are skipped, matching the keys DoAssignMacroKeyApply
                // leaves out of the device write.
                if (layout == MouseMacroLayout.L && (item.Key == AccessoryMacroPhysicalButton.Mouse_McCree_M10 || item.Key == AccessoryMacroPhysicalButton.Mouse_McCree_M11)) // Exclude M10 & M11
                {
                    continue;
                }
                if (layout == MouseMacroLayout.R && (item.Key == AccessoryMacroPhysicalButton.Mouse_McCree_M8 || item.Key == AccessoryMacroPhysicalButton.Mouse_McCree_M9)) // Exclude M8 & M9
                {
                    continue;
                }
                if (item.Key == AccessoryMacroPhysicalButton.Mouse_McCree_M1)
                {
                    if (item.MacrokeyData == null || item.MacrokeyData.Name.Equals(Properties.Resources.Text_Default))
                    {
                        mkey_m10.Add(item.Key);
                        continue;
                    }
                }
                if (item.Key == AccessoryMacroPhysicalButton.Mouse_McCree_M2)
                {
                    if (item.MacrokeyData == null || item.MacrokeyData.Name.Equals(Properties.Resources.Text_Default))
                    {
                        mkey_m11.Add(item.Key);
                        continue;
                    }
                }

                if (item.MacrokeyData != null && item.MacrokeyData.MacroType == AccessoryMacroType.Mouse)
                {
                    if (item.MacrokeyData.MouseAction == AccessoryMouseDefineTable.MouseLeftButton)
                    {
                        mkey_m10.Add(item.Key);
                    }
                    if (item.MacrokeyData.MouseAction == AccessoryMouseDefineTable.MouseRightButton)
                    {
                        mkey_m11.Add(item.Key);
                    }
                }
            }

            // Both lists must be non-empty. The non-short-circuit & gives the same result as &&
            // here.
            CanNotApplyFlag = !(mkey_m10.Count > 0 & mkey_m11.Count > 0);
            // Apply is only ever disabled here, never enabled, which is why this check runs after
            // UpdateCommonButtonEnabledStatus.
            if (CommonActionButton.ApplyButton.MenuEnabled && CanNotApplyFlag)
            {
                CommonActionButton.ApplyButton.MenuEnabled = false;
            }
        }

        /// <summary>
        /// Shows or hides the loading mask and wait cursor.
        /// </summary>
        private async Task LoadingStyleChange(bool isLoading)
        {
            this.LoadingMaskFlag = isLoading;
            Mouse.OverrideCursor = isLoading ? System.Windows.Input.Cursors.Wait : null;
            // Awaiting the delay returns control to the dispatcher for 50 ms, letting the mask and
            // cursor change render before the action goes on.
            await Task.Delay(50);
        }

        /// <summary>
        /// Stores the working layout and copies it into the backup, so the layout no longer counts
        /// as changed.
        /// </summary>
        private void SaveMacroLayoutSetting()
        {
            _welvavelStorage.SaveMacroLayoutSetting(_layoutSetting);
            _layoutSettingBackup = _layoutSetting;
        }

        /// <summary>
        /// Falls back to L when no layout is stored.
        /// </summary>
        private MouseMacroLayout LoadMacroLayoutSetting()
        {
            return _welvavelStorage.LoadMacroLayoutSetting(MouseMacroLayout.L);
        }

        private void UpdateLayoutButtonUI()
        {
            foreach (var item in MacroLayoutCollection)
            {
                // Checks the button whose name matches the layout; the others are not unchecked
                // here.
                if (item.MenuName == _layoutSetting.ToString())
                {
                    item.MenuChecked = true;
                    break;
                }
            }

            // Slot and side visibility follow the layout that was just loaded.
            SetFootholdVisibility();
        }

        /// <summary>
        /// True for the eleven McCree M keys; None and any other button give false.
        /// </summary>
        private bool IsMKey(AccessoryMacroPhysicalButton mkey = AccessoryMacroPhysicalButton.None)
        {
            if (mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M1
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M2
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M3
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M4
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M5
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M6
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M7
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M8
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M9
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M10
                || mkey == AccessoryMacroPhysicalButton.Mouse_McCree_M11)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the key name for an M key, otherwise "NA".
        /// </summary>
        private string GetCommonLabel(AccessoryMacroPhysicalButton mkey)
        {
            if (IsMKey(mkey))
            {
                return mkey.ToString();
            }
            else
            {
                return "NA";
            }
        }

        /// <summary>
        /// Returns "ContextMenu" for an M key and "MacroList" otherwise.
        /// </summary>
        private string GetCommonFunction(bool isMkey)
        {
            if (isMkey)
            {
                return "ContextMenu";
            }
            else
            {
                return "MacroList";
            }
        }

        private void HPA_CreateNewClick(AccessoryMacroPhysicalButton mkey = AccessoryMacroPhysicalButton.None)
        {
            GetCommonLabel(mkey);
            GetCommonFunction(IsMKey(mkey));
        }

        private void HPA_DeleteMacroClick()
        {
        }

        private void HPA_EditMacroClick(AccessoryMacroPhysicalButton mkey = AccessoryMacroPhysicalButton.None)
        {
            GetCommonLabel(mkey);
            GetCommonFunction(IsMKey(mkey));
        }

        private void HPA_UnassignMacroClick(AccessoryMacroPhysicalButton mkey = AccessoryMacroPhysicalButton.None)
        {
            GetCommonLabel(mkey);
            GetCommonFunction(IsMKey(mkey));
        }

        /// <summary>
        /// Closing the window is never blocked by this page.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            return false;
        }

        /// <summary>
        /// Window state changes are ignored.
        /// </summary>
        public void WindowStateChange(System.Windows.WindowState state)
        {
        }
    }
}
