/*
 * Runs the mouse macro page. The page holds the full list of stored macros, four on-screen key
 * slots M1 to M4 that show which macro each button runs, and the menus around them. On a
 * navigation without parameters it loads the macros from the storage model and hooks the list's
 * change events, so adding, removing or replacing an item saves or deletes it in storage; it then
 * matches each slot to the macro that lists its button. Clicking a slot opens a popup whose New,
 * Edit and Assign actions navigate to the creator or assign views, as the list's Edit button does,
 * passing the same storage model and list. Returning navigation parameters are merged in
 * OnNavigatedTo, and update-list events rewrite the applied-button table, push the macro to the
 * device through the HID command model and refresh the slot.
 */
using IXVEVO.Omen.AccessoryMouseMacroModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Events.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using Properties = IXVEVO.Omen.AccessoryMouseMacroModule.Properties;
using HP_Common_Properties = IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.AccessoryMouseMacroModule.ViewModels
{
    public class AccessoryMouseMacroControlViewModel : BindableBase, IViewModelBase, INavigationAware
    {
        private const string MouseBackgroundImg = "/IXVEVO.Omen.AccessoryMouseMacroModule;component/Assets/mouse-blank.png";
        private const string OmenImage = "/IXVEVO.Omen.AccessoryMouseMacroModule;component/Assets/OmenIco.png";
        private const string PkeyPrefix = "P";
        private const string MkeyPrefix = "M";

        /// <summary>
        /// Storage for all macros of this device type. CreateMacroParameters passes this same
        /// instance to the creator and assign views, so what they store is what this page reloads.
        /// </summary>
        private IAccessoryMacroItemStorageModel _storageModel = new AccessoryMacroItemStorageWithoutProfileModel("AccMacros", AccessoryType.Mouse_Daisy);
        /// <summary>
        /// Sends macro writes and key resets to the physical mouse. DoAssignMacroCommand and
        /// DoAssignDefaultCommand use it after they update the applied-button table.
        /// </summary>
        private IAccessoryMacroHIDCommandModel _hidCommandModel = new AccessoryMacroHIDCommandModelV2(AccessoryType.Mouse_Daisy);
        private readonly string MouseMacrosGroupName = "MouseMocrosGroup";
        private readonly AccessoryType _deviceType = AccessoryType.Mouse_Daisy;

        /// <summary>
        /// Macro kinds the creator view may offer when it is opened from this page; it is passed as
        /// the SupportMacroModes parameter.
        /// </summary>
        private readonly List<AccessoryMacroType> _supportModesParameter = new List<AccessoryMacroType>
        {
            AccessoryMacroType.Shortcut,
            AccessoryMacroType.Multikey,
            AccessoryMacroType.DPI,
            AccessoryMacroType.Mouse
        };

        /// <summary>
        /// One shared instance, used by every slot that has no macro. Its AppliedButtons list is
        /// empty, so MKeyButtonClick finds no match for the slot's symbol and keeps the popup's
        /// Edit entry disabled.
        /// </summary>
        private readonly static AccessoryMacroItem EmptyMKeyData = new AccessoryMacroItem
        {
            Name = Properties.Resources.Text_Default,
            Guid = Guid.Empty.ToString(),
            AppliedButtons = new ObservableCollection<string>(),
            MacroType = AccessoryMacroType.Multikey
        };

        private IRegionManager _regionManager;

        #region Common properties and function
        /// <summary>
        /// Builds every menu and slot collection up front, so bindings never see null. The command
        /// properties create their commands lazily, so the order of these calls does not depend on
        /// which command is read first. Stored macros are not loaded here; that happens in
        /// OnNavigatedTo.
        /// </summary>
        public AccessoryMouseMacroControlViewModel(IAccessoryMouseMacroControlModel accessoryMouseMacroModel, IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            _regionManager = regionManager;
            _analyticsService = analyticsService;
            _accessoryMouseMacroModel = accessoryMouseMacroModel;
            ModeMenuCollection = GetModeMenuCollection();
            MacroStatusCollection = GetMacroStatusMenuCollection();
            MouseMacroBackgroundItemCollection = GetMouseMacroBackgroundItems();

            MKeyItemCollection = GetDefaultMouseMacroInfoCollection();
            CreateNewMenuItem = GetCreateNewItem();
            RestoreDefaultsMenuItem = GetRestoreDefaultsItem();

            // The list's Edit and Delete buttons call back into this class. The list holds no data
            // until ModuleOnNavigatedInit binds _macroListAll to it.
            MacroList = new MouseMacroListControlViewModel()
            {
                EditCommand = EditButtonClickCommand,
                DeleteCommand = DeleteButtonClickCommand
            };
            PkeyPopupMenu = GetDefaultPopupMenuItem();
            PkeyPopupSubMenu = GetPkeyPopupSubMenuItem();
            TutorialMenuItem = GetTutorialMenuItem();
            TutorialFinishTip = GetTutorialFinishTip();
            WarningMessageItem = GetWarningMessageItem();

            // This subscription is made once per instance and is not removed in OnNavigatedFrom,
            // so slot styles also follow drags that start while the page is not shown.
            OmenPubSubEventBase<DragEvent, DragState>.Instance.Subscribe(OnReceiveDraggingEvent);
        }

        public MenuItem GetDefaultPopupMenuItem()
        {
            return new MenuItem() { MenuVisibility = false };
        }

        private AccessoryMacrosKeyPopup _popupSubMenuItem;
        /// <summary>
        /// Context popup of the slot last clicked. MKeyButtonClick fills AssignedKey and
        /// MacrokeyData, and the Popup*ButtonClick handlers read them back, so a slot must be
        /// clicked before any popup action runs.
        /// </summary>
        public AccessoryMacrosKeyPopup PkeyPopupSubMenu
        {
            get => _popupSubMenuItem;
            set
            {
                SetProperty(ref _popupSubMenuItem, value);
            }
        }

        private MenuItem _pkeyPopupMenu;
        public MenuItem PkeyPopupMenu
        {
            get => _pkeyPopupMenu;
            set
            {
                SetProperty(ref _pkeyPopupMenu, value);
            }
        }

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
        /// <summary>
        /// The getter builds a new item on each read and the setter drops its value, so the header
        /// cannot be replaced from outside.
        /// </summary>
        public IMenuItem ModuleHeader { get => new MenuItem() { MenuName = Properties.Resources.Text_Macros }; set { } }
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }
        public string ModeMenuLabel { get; set; }

        private ObservableCollection<IMenuItem> _modeMenuCollection;
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set
            {
                SetProperty(ref _modeMenuCollection, value);
            }
        }

        private ObservableCollection<IMenuItem> _macroStatusCollection;
        public ObservableCollection<IMenuItem> MacroStatusCollection
        {
            get => _macroStatusCollection;
            set
            {
                SetProperty(ref _macroStatusCollection, value);
            }
        }

        private MouseMacroListControlViewModel _macroList;
        public MouseMacroListControlViewModel MacroList
        {
            get => _macroList;
            set
            {
                SetProperty(ref _macroList, value);
            }
        }

        private bool _macroEnableStatus;
        private bool _blockUI;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Setting the status also sets BlockUI to its inverse. For example, setting it to false
        /// makes BlockUI true.
        /// </summary>
        public bool MacroEnableStatus
        {
            get
            {
                return _macroEnableStatus;
            }
            set
            {
                SetProperty(ref _macroEnableStatus, value);
                BlockUI = !_macroEnableStatus;
            }
        }

        public bool BlockUI
        {
            get
            {
                return _blockUI;
            }
            set
            {
                SetProperty(ref _blockUI, value);
            }
        }

        /// <summary>
        /// The full macro list loaded from storage. Its CollectionChanged handler persists every
        /// add, remove and replace, so code that changes this list writes to storage without saving
        /// on its own.
        /// </summary>
        private ObservableCollection<AccessoryMacroItem> _macroListAll;
        private IMenuItem _tutorialMenuItem;
        private IMenuItem _tutorialFinishTip;
        private IMenuItem _warningMsgItem;

        private DelegateCommand<object> _mKeyButtonClickCommand;
        /// <summary>
        /// Bound to every slot through GetMouseMacroKeyItem; the parameter it receives is the
        /// slot's MKey value.
        /// </summary>
        private DelegateCommand<object> MkeyButtonClickCommand => _mKeyButtonClickCommand ?? (_mKeyButtonClickCommand = new DelegateCommand<object>(MKeyButtonClick));
        private DelegateCommand<string> _modeMenuClickCommand;
        public DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));

        private DelegateCommand<string> _macroEnableStatusClickCommand;
        public DelegateCommand<string> MacroEnableStatusClickCommand => _macroEnableStatusClickCommand ?? (_macroEnableStatusClickCommand = new DelegateCommand<string>(MacroEnableStatusClick));

        private DelegateCommand<string> _tutorialClickCommand;
        public DelegateCommand<string> TutorialClickCommand => _tutorialClickCommand ?? (_tutorialClickCommand = new DelegateCommand<string>(TutorialButtonClick));

        private DelegateCommand<string> _tutorialTipClickCommand;
        public DelegateCommand<string> TutorialTipClickCommand => _tutorialTipClickCommand ?? (_tutorialTipClickCommand = new DelegateCommand<string>(TutorialTipClick));

        private DelegateCommand<string> _warningMessageClickCommand;
        public DelegateCommand<string> WarningMessageClickCommand => _warningMessageClickCommand ?? (_warningMessageClickCommand = new DelegateCommand<string>(WarningMessageClick));

        private DelegateCommand<object> _editButtonClickCommand;
        private DelegateCommand<object> EditButtonClickCommand => _editButtonClickCommand ?? (_editButtonClickCommand = new DelegateCommand<object>(EditButtonClick));

        private DelegateCommand<object> _deleteButtonClickCommand;
        private DelegateCommand<object> DeleteButtonClickCommand => _deleteButtonClickCommand ?? (_deleteButtonClickCommand = new DelegateCommand<object>(DeleteButtonClick));

        private DelegateCommand<string> _popupNewClickCommand;
        private DelegateCommand<string> PopupNewClickCommand => _popupNewClickCommand ?? (_popupNewClickCommand = new DelegateCommand<string>(PopupNewButtonClick));

        private DelegateCommand<string> _popupEditClickCommand;
        private DelegateCommand<string> PopupEditClickCommand => _popupEditClickCommand ?? (_popupEditClickCommand = new DelegateCommand<string>(PopupEditButtonClick));

        private DelegateCommand<string> _popupAssignClickCommand;
        private DelegateCommand<string> PopupAssignClickCommand => _popupAssignClickCommand ?? (_popupAssignClickCommand = new DelegateCommand<string>(PopupAssignButtonClick));

        /// <summary>
        /// Builds the parameter set for the creator and assign views. Without a macroItem, a new
        /// macro is created with a fresh Guid and the default multi-key type, which is the Create
        /// New path. Macrokey and MacroList are added only when they are given, so the target view
        /// can receive neither of them.
        /// </summary>
        private NavigationParameters CreateMacroParameters(AccessoryMacroItem macroItem = null, AccessoryMouseMacrosMkey pkey = null, ObservableCollection<AccessoryMacroItem> macroList = null)
        {
            var parameters = new NavigationParameters();
            if (macroItem == null)
            {
                macroItem = new AccessoryMacroItem{Guid = Guid.NewGuid().ToString(),MultiKeyType = AccessoryMultiKeyType.Default};
            }
            parameters.Add("KeyMacroStorageModel", _storageModel);
            parameters.Add("LaunchFrom", "AccessoryMouseMacroControl");
            parameters.Add("MacroItem", macroItem);
            parameters.Add("SupportMacroModes", _supportModesParameter);
            parameters.Add("SupportMouseEventRecord", false);
            parameters.Add("DeviceType", AccessoryType.Mouse_Daisy.ToString());
            if (pkey != null)
            {
                parameters.Add("Macrokey", pkey);
            }
            if(macroList != null)
            {
                parameters.Add("MacroList", macroList);
            }
            return parameters;
        }
        
        private readonly IAccessoryMouseMacroControlModel _accessoryMouseMacroModel;

        /// <summary>
        /// Resets the device's macros to their defaults, deletes every button assignment, rebuilds
        /// the table, reloads the list and reads the enable flag again.
        /// </summary>
        private void OnRestoreDefaults(object obj)
        {
            MacroModel.Common_RestoreDefaultClick(_analyticsService);
            AccessoryMacroHelper.RestoreToDefaultV2(_storageModel, _deviceType, true);
            _storageModel.AppliedButtonHelper.DeleteAllAppliedButtons();
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();
            // ModuleOnNavigatedInit is async void, so it returns at its first await and the loop
            // below may run before the reload ends. If the reload finishes later, any slot it
            // still finds assigned gets the assign style back.
            ModuleOnNavigatedInit();
            SetMacroEnableFlag();
            // Every slot gets the unassigned text style, whatever macro it still refers to.
            foreach (var pkey in MKeyItemCollection)
            {
                pkey.AssignTextStyle = Constants.MkeyUnassignTextStyle;
            }
        }

        /// <summary>
        /// Only the All filter changes the list, by binding the full collection again.
        /// </summary>
        private void ModeMenuClick(string obj)
        {
            // If parsing fails, type keeps the default value of the enum.
            Enum.TryParse(obj, out AccessoryMacroFilter type);
            if (type == AccessoryMacroFilter.All)
                MacroList.MacroListCollection = _macroListAll;
        }

        /// <summary>
        /// Saves the choice through the model first, then updates the bound property, which also
        /// sets BlockUI.
        /// </summary>
        private void MacroEnableStatusClick(string obj)
        {
            // MenuData comes from true.ToString() or false.ToString(), which gives "True" or
            // "False". Both parse here; any other string throws.
            bool flag = bool.Parse(obj);
            _accessoryMouseMacroModel.SetMacroEnableFlag(flag);
            MacroEnableStatus = flag;
        }

        /// <summary>
        /// Relies on the order built in GetMacroStatusMenuCollection, with On at index 0 and Off at
        /// index 1. It only checks one item and does not uncheck the other.
        /// </summary>
        private void SetMacroEnableFlag()
        {
            MacroEnableStatus = _accessoryMouseMacroModel.GetMacroEnableFlag();
            if (MacroEnableStatus)
            {
                MacroStatusCollection[0].MenuChecked = true;
            }
            else
            {
                MacroStatusCollection[1].MenuChecked = true;
            }
        }

        /// <summary>
        /// Opens the popup for the clicked slot. The title shows the slot's macro name, and Edit is
        /// enabled only when that macro lists this slot's button.
        /// </summary>
        private void MKeyButtonClick(object obj)
        {
            // The MKey value minus one indexes MKeyItemCollection, which holds M1 to M4 in that
            // order. For example, a value of 2 gives index 1, the M2 slot; a result below zero
            // opens nothing.
            int index = (int)(MKey)obj - 1;
            if (index >= 0)
            {
                AccessoryMouseMacrosMkey mkeyItem = MKeyItemCollection[index];
                PkeyPopupMenu.MenuName = mkeyItem.MacrokeyData.Name;
                PkeyPopupMenu.MenuVisibility = true;
                PkeyPopupSubMenu.MacrokeyData = mkeyItem.MacrokeyData;
                // Strips the device prefix from the button name. A key named Mouse_Daisy_M2
                // becomes "M2", and a plain M2 stays "M2".
                string hardwareSymbol = mkeyItem.Key.ToString().Replace($"{_deviceType}_", string.Empty);
                PkeyPopupSubMenu.AssignedKey = mkeyItem;
                // Null when the slot has no data; GetValueOrDefault turns that into false, which
                // disables Edit.
                bool? isApplied = mkeyItem.MacrokeyData?.AppliedButtons.Contains(hardwareSymbol);
                PkeyPopupSubMenu.PopupEditMenuItem.MenuEnabled = isApplied.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Opens the creator on an existing macro from the list. The first slot whose macro has the
        /// same Guid is passed along as Macrokey; if none matches, the parameter is left out.
        /// </summary>
        private void EditButtonClick(object obj)
        {
            AccessoryMacroItem macroItem = (AccessoryMacroItem)obj;
            AccessoryMouseMacrosMkey appliedMkey = null;
            // Called with the default button value, the analytics label is "NA" and the function
            // is "MacroList", unless that default value is one of the M-key members checked in
            // IsMKey.
            HPA_EditMacroClick();
            foreach (AccessoryMouseMacrosMkey i in MKeyItemCollection)
            {
                if (macroItem.Guid == i.MacrokeyData?.Guid)
                {
                    appliedMkey = i;
                    break;
                }
            }
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(macroItem: macroItem, pkey: appliedMkey,macroList:_macroListAll));
        }

        /// <summary>
        /// Removing the item from _macroListAll starts OnAllMacroCollectionChanged, which deletes
        /// it from storage. The slots that showed it are then relabelled, and the macro is turned
        /// off through the helper.
        /// </summary>
        private async void DeleteButtonClick(object obj)
        {
            AccessoryMacroItem macroItem = (AccessoryMacroItem)obj;
            _macroListAll.Remove(macroItem);

            foreach (AccessoryMouseMacrosMkey i in MKeyItemCollection)
            {
                var m = i.MacrokeyData;
                if (m != null && macroItem.Guid == m.Guid)
                {
                    // The slot keeps a reference to the removed macro; only its Name is set to the
                    // default text, which also changes that removed object.
                    i.MacrokeyData.Name = Properties.Resources.Text_Default;
                    i.AssignTextStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyNameStyle"] as Style;
                }
            }
            if (macroItem != null)
            {
                await AccessoryMacroHelper.DisableMacroByItem(macroItem);
            }
        }

        /// <summary>
        /// Starts a new macro already applied to the popup's button, using the full key name, for
        /// example "M2", then closes the popup and opens the creator.
        /// </summary>
        private void PopupNewButtonClick(string obj)
        {
            AccessoryMacroItem macroItem = new AccessoryMacroItem
            {
                Guid = Guid.NewGuid().ToString(),
                AppliedButtons = new ObservableCollection<string>()
            };
            // AssignedKey is set by MKeyButtonClick, so this needs a slot click first.
            string pKey = PkeyPopupSubMenu.AssignedKey.Key.ToString();
            macroItem.AppliedButtons.Add(pKey);
            PkeyPopupMenu.MenuVisibility = false;
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(macroItem: macroItem, pkey: PkeyPopupSubMenu.AssignedKey, macroList: _macroListAll));
        }

        /// <summary>
        /// Records analytics with the popup's key. For example, M2 gives the label "M2" and the
        /// function "ContextMenu". It then opens the creator on the slot's current macro.
        /// </summary>
        private void PopupEditButtonClick(string obj)
        {
            var macroItem = PkeyPopupSubMenu.MacrokeyData;
            HPA_EditMacroClick(mkey: PkeyPopupSubMenu.AssignedKey.Key);
            PkeyPopupMenu.MenuVisibility = false;
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(macroItem: macroItem, pkey: PkeyPopupSubMenu.AssignedKey, macroList: _macroListAll));
        }

        /// <summary>
        /// Opens the assign view, not the creator, with the slot's current macro and key.
        /// </summary>
        private void PopupAssignButtonClick(string obj)
        {
            var macroItem = PkeyPopupSubMenu.MacrokeyData;
            PkeyPopupMenu.MenuVisibility = false;
            _regionManager.RequestNavigate("EntireRegion", "MacroAssignControl", CreateMacroParameters(macroItem: macroItem, pkey: PkeyPopupSubMenu.AssignedKey, macroList: _macroListAll));
        }

        /// <summary>
        /// Loads every stored macro, binds it to the list, and gives each slot the first macro
        /// whose AppliedButtons holds the slot's full key name. In that macro the name is swapped
        /// for its short form. Slots with no match get the shared EmptyMKeyData.
        /// </summary>
        private async void ModuleOnNavigatedInit()
        {
            _macroListAll = await _storageModel.GetAllMacroItemsAsync();
            // Hooked on each new collection the storage returns. From here on, list changes are
            // saved by OnAllMacroCollectionChanged.
            _macroListAll.CollectionChanged += OnAllMacroCollectionChanged;
            MacroList.MacroListCollection = _macroListAll;
            foreach (AccessoryMouseMacrosMkey i in MKeyItemCollection)
            {
                bool existed = false;
                string buttonSymbol = i.Key.ToString();
                string hardwareSymbol = buttonSymbol.Replace($"{_deviceType}_", string.Empty);
                foreach (AccessoryMacroItem j in _macroListAll)
                {
                    // Changes only the macro's own AppliedButtons, so it does not raise
                    // CollectionChanged on _macroListAll and nothing is saved here. For the
                    // default M1 to M4 keys the full and short names are the same, so Remove then
                    // Add moves the entry to the end of the list.
                    if (j.AppliedButtons.Remove(buttonSymbol))
                    {
                        existed = true;
                        if (!j.AppliedButtons.Contains(hardwareSymbol))
                        {
                            j.AppliedButtons.Add(hardwareSymbol);
                        }
                        i.MacrokeyData = j;
                        i.MacrokeyData.Name = j.Name;
                        i.AssignTextStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyAssignStyle"] as Style;
                        // Only the first matching macro is linked, so a second macro that lists
                        // the same button is ignored.
                        break;
                    }
                }
                if (!existed)
                {
                    i.MacrokeyData = EmptyMKeyData;
                }
            }
        }

        /// <summary>
        /// Keeps storage in step with _macroListAll. Added or replacing items are saved, removed
        /// items are deleted, and other actions save nothing. In every case the applied-button
        /// table is reloaded after the awaited writes.
        /// </summary>
        private async void OnAllMacroCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        AccessoryMacroItem macroItem = item as AccessoryMacroItem;
                        await _storageModel.SaveMacroItemAsync(macroItem, true);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        AccessoryMacroItem macroItem = item as AccessoryMacroItem;
                        await _storageModel.DeleteMacroItemAsync(macroItem);
                    }
                    break;
                // A replace from OnNavigatedTo keeps the same Guid, so saving the new item
                // overwrites the stored entry; the old item is not deleted.
                case NotifyCollectionChangedAction.Replace:
                    foreach (var item in e.NewItems)  //The replaced macroItem 
                    {
                        AccessoryMacroItem macroItem = item as AccessoryMacroItem;
                        await _storageModel.SaveMacroItemAsync(macroItem,true);
                    }
                    break;
            }
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();
        }

        #endregion

        #region Event handle
        /// <summary>
        /// Linear search by Guid. It returns the first matching position, or -1 when no item
        /// matches or the list is empty.
        /// </summary>
        private int GetMacroItemIndex(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            int idx = -1;
            for (int i = 0; i < macroList.Count; i++)
            {
                if (macroList[i].Guid == macroItem.Guid)
                {
                    idx = i;
                    break;
                }
            }
            return idx;
        }

        private void UpdateMacroItemFilterList(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            int index = GetMacroItemIndex(macroList, macroItem);
            if (index >= 0)
            {
                macroList[index] = macroItem;
            }
        }

        private void RemoveMacroItemFromFilterList(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            int index = GetMacroItemIndex(macroList, macroItem);
            if (index >= 0)
            {
                macroList.RemoveAt(index);
            }
        }
        #endregion
        #region MKey control binding
        private ObservableCollection<IMenuItem> _mouseMacroBackgroundItemCollection;
        public ObservableCollection<IMenuItem> MouseMacroBackgroundItemCollection
        {
            get => _mouseMacroBackgroundItemCollection;
            set
            {
                SetProperty(ref _mouseMacroBackgroundItemCollection, value);
            }
        }

        /// <summary>
        /// The four slots, built in M1 to M4 order. MKeyButtonClick indexes into it by MKey value,
        /// so that order must be kept.
        /// </summary>
        private ObservableCollection<AccessoryMouseMacrosMkey> _mkeyItemCollection;
        public ObservableCollection<AccessoryMouseMacrosMkey> MKeyItemCollection
        {
            get => _mkeyItemCollection;
            set
            {
                SetProperty(ref _mkeyItemCollection, value);
            }
        }

        private IMenuItem _createNewItem;
        public IMenuItem CreateNewMenuItem
        {
            get => _createNewItem;
            set
            {
                SetProperty(ref _createNewItem, value);
            }
        }
        private IMenuItem _restoreDefaultsItem;
        public IMenuItem RestoreDefaultsMenuItem
        {
            get => _restoreDefaultsItem;
            set
            {
                SetProperty(ref _restoreDefaultsItem, value);
            }
        }

        /// <summary>
        /// Edit starts disabled; MKeyButtonClick enables it only when the slot's macro is applied
        /// to that slot.
        /// </summary>
        public AccessoryMacrosKeyPopup GetPkeyPopupSubMenuItem()
        {
            return new AccessoryMacrosKeyPopup
            {
                PopupNewMenuItem = new MenuItem() { MenuName = Properties.Resources.Text_New, MenuCommand = PopupNewClickCommand },
                PopupEditMenuItem = new MenuItem() { MenuName = Properties.Resources.Text_Edit, MenuCommand = PopupEditClickCommand, MenuEnabled = false },
                PopupAssignMenuItem = new MenuItem() { MenuName = Properties.Resources.Text_Assign, MenuCommand = PopupAssignClickCommand }
            };
        }

        public IMenuItem TutorialMenuItem
        {
            get => _tutorialMenuItem;
            set
            {
                SetProperty(ref _tutorialMenuItem, value);
            }
        }

        public IMenuItem TutorialFinishTip
        {
            get => _tutorialFinishTip;
            set
            {
                SetProperty(ref _tutorialFinishTip, value);
            }
        }

        /// <summary>
        /// DoAssignFailedCommand casts this to PopupMenuItem to set offsets, so it must keep
        /// holding one as built in GetWarningMessageItem.
        /// </summary>
        public IMenuItem WarningMessageItem
        {
            get => _warningMsgItem;
            set
            {
                SetProperty(ref _warningMsgItem, value);
            }
        }

        /// <summary>
        /// Six background items: a default tip, one tip each for M1 to M4, and a default name
        /// label, each styled from the module's resource dictionary.
        /// </summary>
        private ObservableCollection<IMenuItem> GetMouseMacroBackgroundItems()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                {
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacroKeyDefaultTipStyle"] as Style
                },
                new MenuItem()
                {
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacroKeyM1TipStyle"] as Style
                },
                new MenuItem()
                {
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacroKeyM2TipStyle"] as Style
                },
                new MenuItem()
                {
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacroKeyM3TipStyle"] as Style
                },
                new MenuItem()
                {
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacroKeyM4TipStyle"] as Style
                },
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Default,
                    MenuStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyBGDefaultNameStyle"] as Style
                }
            };
        }

        /// <summary>
        /// Passes no macro, so CreateMacroParameters builds a new one with a fresh Guid and leaves
        /// out Macrokey.
        /// </summary>
        private void CreateNewButtonClick(string obj)
        {
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(macroList: _macroListAll));
        }

        /// <summary>
        /// Only LaunchFrom is passed. OnNavigatedTo also calls this when the tutorial has never
        /// been finished.
        /// </summary>
        private void TutorialButtonClick(string obj)
        {
            var parameters = new NavigationParameters();
            parameters.Add("LaunchFrom", "AccessoryMouseMacroControl");

            MacroModel.Common_TutorialClick(_analyticsService);
            _regionManager.RequestNavigate("EntireRegion", "MacroTutorialControl", parameters);
        }

        private void TutorialTipClick(string obj)
        {
            this.TutorialFinishTip.MenuVisibility = false;
        }

        private void WarningMessageClick(object obj)
        {
            this.WarningMessageItem.MenuVisibility = false;
        }

        private IMenuItem GetCreateNewItem()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Create_New,
                MenuData = Properties.Resources.Text_Create_New,
                MenuCommand = new DelegateCommand<string>(CreateNewButtonClick),
                MenuStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacroCreateNewButtonStyle"] as Style,
                MenuEnabled = true
            };
        }
        private IMenuItem GetRestoreDefaultsItem()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Restore_Defaults,
                MenuData = Properties.Resources.Text_Restore_Defaults,
                MenuCommand = new DelegateCommand<string>(OnRestoreDefaults),
                MenuStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacroRestoreDefaultsButtonStyle"] as Style,
                MenuEnabled = true
            };
        }
        /// <summary>
        /// The display style key comes from the MKey name. For example, MKey.M3 gives
        /// "M3InfoDisplayStyle", and OnReceiveDraggingEvent builds the same key when a drag ends.
        /// </summary>
        private AccessoryMouseMacrosMkey GetMouseMacroKeyItem(MKey type, AccessoryMacroPhysicalButton key, AccessoryMacroItem data)
        {
            string styleDictionaryKey = string.Format("{0}InfoDisplayStyle", type);
            return new AccessoryMouseMacrosMkey(_analyticsService)
            {
                Type = type,
                MKeyButtonCommand = MkeyButtonClickCommand,
                MacrokeyData = data,
                ViewModelDisplayStyle = MouseMacroResourceHelper.ResourceDictionary[styleDictionaryKey] as Style,
                Key = key,
                AssignTextStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyNameStyle"] as Style
            };
        }

        /// <summary>
        /// Every slot starts with EmptyMKeyData until ModuleOnNavigatedInit links the stored
        /// macros.
        /// </summary>
        private ObservableCollection<AccessoryMouseMacrosMkey> GetDefaultMouseMacroInfoCollection()
        {
            return new ObservableCollection<AccessoryMouseMacrosMkey>
            {
                GetMouseMacroKeyItem(MKey.M1, AccessoryMacroPhysicalButton.M1,EmptyMKeyData),
                GetMouseMacroKeyItem(MKey.M2, AccessoryMacroPhysicalButton.M2,EmptyMKeyData),
                GetMouseMacroKeyItem(MKey.M3, AccessoryMacroPhysicalButton.M3,EmptyMKeyData),
                GetMouseMacroKeyItem(MKey.M4, AccessoryMacroPhysicalButton.M4,EmptyMKeyData)
            };
        }
        /// <summary>
        /// Get Mode Menu button Collection
        /// </summary>
        /// <returns>MenuItem Collection</returns>
        public ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_All,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = AccessoryMacroFilter.All.ToString(),
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = true,
                    MenuGroupName = MouseMacrosGroupName
                },
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_KEYBOARD,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = AccessoryMacroFilter.Keyboard.ToString(),
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
                    MenuVisibility = DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Keyboard),
                    MenuChecked = false,
                    MenuGroupName = MouseMacrosGroupName
                },
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Mouse,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = AccessoryMacroFilter.Mouse.ToString(),
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = MouseMacrosGroupName
                }
            };
        }
        /// <summary>
        /// Get Macro Status button Collection
        /// </summary>
        /// <returns>MenuItem Collection</returns>
        public ObservableCollection<IMenuItem> GetMacroStatusMenuCollection()
        {
            // MenuData holds "True" or "False" for MacroEnableStatusClick to parse.
            // SetMacroEnableFlag depends on On being first and Off second.
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_On,
                    MenuCommand = MacroEnableStatusClickCommand,
                    MenuData = true.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryMacroEnableStatus"
                },
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Off,
                    MenuCommand = MacroEnableStatusClickCommand,
                    MenuData = false.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = "AccessoryMacroEnableStatus"
                }
            };
        }

        private IMenuItem GetTutorialMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Tutorial,
                MenuCommand = TutorialClickCommand
            };
        }

        /// <summary>
        /// Hidden until OnNavigatedTo shows it after a first tutorial run; TutorialTipClick hides
        /// it again.
        /// </summary>
        private IMenuItem GetTutorialFinishTip()
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Tutorilal_YouCanReplayTutorial,
                MenuCommand = TutorialTipClickCommand,
                MenuVisibility = false,
                MenuData = Properties.Resources.Text_GotIt
            };
        }

        /// <summary>
        /// Offsets start at zero. DoAssignFailedCommand moves the popup next to the failing key
        /// before it shows it.
        /// </summary>
        public IMenuItem GetWarningMessageItem()
        {
            return new PopupMenuItem()
            {
                MenuVisibility = false,
                MenuDescription = HP_Common_Properties.Resources.Text_CanAssignThreeButtonPerMacro,
                MenuConfirmText = HP_Common_Properties.Resources.Text_GotIt,
                MenuCommand = WarningMessageClickCommand,
                MenuName = string.Empty,
                VerticalOffset = 0,
                HorizontalOffset = 0
            };
        }
        #endregion

        #region INavigationAware
        /// <summary>
        /// Called on every navigation to this view, and on the same instance each time because
        /// IsNavigationTarget returns true. A navigation with parameters merges what it carries
        /// into the loaded list, while a plain navigation reloads the list from storage.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The Contains check keeps a repeated navigation from adding a second handler;
            // OnNavigatedFrom removes it.
            if (!OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Subscribe(OnReceiveUpdateMacroListEvent);
            }

            NavigationParameters parameters = navigationContext.Parameters;

            MacroModel.Track_ModuleCategory(MacroModel.Category_Mouse, MacroModel.ModuleName_Mouse);

            SetMacroEnableFlag();

            // An empty parameter string means the navigation carried no parameters. That is
            // treated as a fresh entry that reloads from storage.
            if (!string.IsNullOrEmpty(parameters.ToString()))
            {
                // This branch needs _macroListAll from an earlier fresh entry, because a returned
                // macro is merged into that list.
                var macroItem = (AccessoryMacroItem)parameters["MacroItem"];

                if (macroItem != null)
                {
                    // A macro with a known Guid replaces its old entry and a new one is appended.
                    // Either change raises CollectionChanged, which saves it through
                    // OnAllMacroCollectionChanged.
                    int idx = GetMacroItemIndex(this._macroListAll, macroItem);
                    if (idx >= 0)
                    {
                        this._macroListAll[idx] = macroItem;
                    }
                    else
                    {
                        this._macroListAll.Add(macroItem);
                    }
                    _storageModel.SaveMacroItemAsync(macroItem, true);
                    _storageModel.AppliedButtonHelper.ReloadAppliedTable();
                }

                // A Tutorial flag shows the finish tip only the first time, that is while no
                // finished state is stored yet, and then stores the passed value.
                var tutorial = (bool?)parameters["Tutorial"];
                if (tutorial != null)
                {
                    if (!_storageModel.GetTutorialFinishState(AccessoryMacroFilter.Mouse))
                    {
                        TutorialFinishTip.MenuVisibility = true;
                    }
                    _storageModel.SaveTutorialFinishState(AccessoryMacroFilter.Mouse, tutorial.Value);
                }
            }
            else
            {
                ModuleOnNavigatedInit();
                // The tutorial opens by itself on a fresh entry until its finished state has been
                // saved.
                if (!_storageModel.GetTutorialFinishState(AccessoryMacroFilter.Mouse))
                {
                    TutorialButtonClick(string.Empty);
                }
            }
            AnalyticsLocator.AnalyticsService.TrackView(Guid.NewGuid().ToString(), "Macros");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={Guid.NewGuid()}, ViewData=Macros");
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance, so the loaded list and slot state carry
        /// over between navigations.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Stops update-list events while the page is away; the drag subscription from the
        /// constructor stays in place.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Unsubscribe(OnReceiveUpdateMacroListEvent); ;
            }
        }
        #endregion
        #region OmenPubSubEvent
        /// <summary>
        /// While a drag is in progress, each key switches to its "{Type}InfoDropableStyle" style,
        /// and it goes back to "{Type}InfoDisplayStyle" on End.
        /// </summary>
        private void OnReceiveDraggingEvent(DragState state)
        {
            // Any state other than End counts as a drag in progress.
            if (state == DragState.End)
            {
                foreach (var mkeyItem in MKeyItemCollection)
                {
                    var styleDictionaryKey = string.Format("{0}InfoDisplayStyle", mkeyItem.Type);
                    mkeyItem.ViewModelDisplayStyle = MouseMacroResourceHelper.ResourceDictionary[styleDictionaryKey] as Style;
                }
            }
            else
            {
                foreach (var mkeyItem in MKeyItemCollection)
                {
                    var styleDictionaryKey = string.Format("{0}InfoDropableStyle", mkeyItem.Type);
                    mkeyItem.ViewModelDisplayStyle = MouseMacroResourceHelper.ResourceDictionary[styleDictionaryKey] as Style;
                }
            }
        }

        /// <summary>
        /// Sends each update command to its handler and casts Data to the type that command
        /// carries. Other commands are ignored.
        /// </summary>
        private void OnReceiveUpdateMacroListEvent(UpdateMacroListEventArgs eventArgs)
        {
            switch (eventArgs.Command)
            {
                case Commands.AssignMacro:
                    DoAssignMacroCommand((AccessoryMacroItem)eventArgs.Data);
                    break;
                case Commands.AssignDefault:
                    DoAssignDefaultCommand((AccessoryMacroPhysicalButton)eventArgs.Data);
                    break;
                case Commands.AssignFailed:
                    DoAssignFailedCommand((AccessoryMacroPhysicalButton)eventArgs.Data);
                    break;
            }
        }

        /// <summary>
        /// Assigns a macro to the button named last in its AppliedButtons. Any macro already on
        /// that button is moved off it and the key is reset on the device; the new macro is then
        /// saved, written to the device and shown on the slot.
        /// </summary>
        private async void DoAssignMacroCommand(AccessoryMacroItem macroItem)
        {
            if (macroItem.AppliedButtons == null)
            {
                return;
            }
            // The last entry is taken as the new target. For example, "Mouse_Daisy_M2" becomes
            // bindingStr "M2" and target M2; the full name is then swapped for "M2" in the macro's
            // list.
            string buttonSymbol = macroItem.AppliedButtons.LastOrDefault();
            string bindingStr = buttonSymbol.Replace($"{_deviceType}_", string.Empty);
            // If parsing fails, target keeps the enum's default value.
            Enum.TryParse(bindingStr, out AccessoryMacroPhysicalButton target);
            macroItem.AppliedButtons.Remove(buttonSymbol);
            if (!macroItem.AppliedButtons.Contains(bindingStr))
            {
                macroItem.AppliedButtons.Add(bindingStr);
            }
            // Maps each assigned button to the Guid of its macro. It is read before the new macro
            // is saved, so it still shows the previous owner of the button.
            Dictionary<AccessoryMacroPhysicalButton, string> table = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(_deviceType);

            if (table.ContainsKey(target))
            {
                _storageModel.AppliedButtonHelper.DeleteAppliedButton(target); //Delete the applied setting
                // Resets the button on the device through the hardware index table for this
                // device, before the new macro is written.
                await _hidCommandModel.SetKeyToDefault(Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper.MacroHardwareIndexTable[_deviceType][target]);

                var guid = table[target];
                // The previous owner loses the short button name from its AppliedButtons, so no
                // two macros list the same button.
                var oldItem = _macroListAll.FirstOrDefault((item) => item.Guid.Equals(guid));
                if (oldItem != null)
                {
                    oldItem.AppliedButtons.Remove(bindingStr);
                }
            }

            // Saved first so the reloaded table already holds the new assignment before the device
            // write.
            await _storageModel.SaveMacroItemAsync(macroItem, true);
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();

            await _hidCommandModel.WriteAsync(macroItem, target);

            // Every slot whose Key equals target shows the macro and gets the assign style.
            foreach (AccessoryMouseMacrosMkey i in MKeyItemCollection)
            {
                if (i.Key == target)
                {
                    i.MacrokeyData = macroItem;
                    i.MacrokeyData.Name = macroItem.Name;
                    i.AssignTextStyle = MouseMacroResourceHelper.ResourceDictionary["MouseMacrokeyAssignStyle"] as Style;
                }
            }
        }

        /// <summary>
        /// Clears one button: the slot gets a new placeholder macro named Default and the unassign
        /// style. The button's mapping is deleted, its short name is removed from every macro, and
        /// the key is reset on the device.
        /// </summary>
        private async void DoAssignDefaultCommand(AccessoryMacroPhysicalButton key)
        {
            foreach (AccessoryMouseMacrosMkey i in MKeyItemCollection)
            {
                if (i.Key == key)
                {
                    i.AssignTextStyle = Constants.MkeyUnassignTextStyle;
                    // A new placeholder object, not the shared EmptyMKeyData.
                    i.MacrokeyData = new AccessoryMacroItem() { Name = Properties.Resources.Text_Default };
                }
            }

            string buttonSymbol = key.ToString();
            _storageModel.AppliedButtonHelper.DeleteAppliedButton(key);
            // For example, Mouse_Daisy_M3 becomes "M3", the form that the macros' AppliedButtons
            // lists hold after linking.
            string hardwareSymbol = buttonSymbol.Replace($"{_deviceType}_", "");
            foreach (AccessoryMacroItem item in _macroListAll)
            {
                item.AppliedButtons.Remove(hardwareSymbol);
            }
            // The device index for the key comes from the hardware table, keyed first by device
            // type and then by button.
            byte index = Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper.MacroHardwareIndexTable[_deviceType][key];
            await _hidCommandModel.SetKeyToDefault(index);
        }

        /// <summary>
        /// Shows the warning popup next to the key whose assignment failed.
        /// </summary>
        private void DoAssignFailedCommand(AccessoryMacroPhysicalButton pkey)
        {
            new Thread(() =>
            {
                // Waits 500 ms on a background thread before the popup is moved and shown; the
                // caller returns at once.
                Thread.Sleep(500);
                // The M and Mouse_Daisy_M forms of the same key share one position. For any other
                // button the popup stays hidden.
                switch (pkey)
                {
                    case AccessoryMacroPhysicalButton.M1:
                    case AccessoryMacroPhysicalButton.Mouse_Daisy_M1:
                        (WarningMessageItem as PopupMenuItem).VerticalOffset = 155;
                        (WarningMessageItem as PopupMenuItem).HorizontalOffset = 740;
                        WarningMessageItem.MenuVisibility = true;
                        break;
                    case AccessoryMacroPhysicalButton.M2:
                    case AccessoryMacroPhysicalButton.Mouse_Daisy_M2:
                        (WarningMessageItem as PopupMenuItem).VerticalOffset = 290;
                        (WarningMessageItem as PopupMenuItem).HorizontalOffset = 740;
                        WarningMessageItem.MenuVisibility = true;
                        break;
                    case AccessoryMacroPhysicalButton.M3:
                    case AccessoryMacroPhysicalButton.Mouse_Daisy_M3:
                        (WarningMessageItem as PopupMenuItem).VerticalOffset = 290;
                        (WarningMessageItem as PopupMenuItem).HorizontalOffset = 425;
                        WarningMessageItem.MenuVisibility = true;
                        break;
                    case AccessoryMacroPhysicalButton.M4:
                    case AccessoryMacroPhysicalButton.Mouse_Daisy_M4:
                        (WarningMessageItem as PopupMenuItem).VerticalOffset = 420;
                        (WarningMessageItem as PopupMenuItem).HorizontalOffset = 420;
                        WarningMessageItem.MenuVisibility = true;
                        break;
                }
            })
            { IsBackground = true }.Start();
        }
        #endregion
        #region Analytics
        #region common
        /// <summary>
        /// True for the eight M-key members, in both the plain and the Mouse_Daisy forms; false for
        /// any other value, including the default when it is not one of them.
        /// </summary>
        private bool IsMKey(AccessoryMacroPhysicalButton mkey = default)
        {
            if (mkey == AccessoryMacroPhysicalButton.M1 || mkey == AccessoryMacroPhysicalButton.M2
                                                    || mkey == AccessoryMacroPhysicalButton.M3 || mkey == AccessoryMacroPhysicalButton.M4
                                                    || mkey == AccessoryMacroPhysicalButton.Mouse_Daisy_M3 || mkey == AccessoryMacroPhysicalButton.Mouse_Daisy_M1
                                                    || mkey == AccessoryMacroPhysicalButton.Mouse_Daisy_M2 || mkey == AccessoryMacroPhysicalButton.Mouse_Daisy_M4)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Analytics label: the button's enum name for an M key, otherwise "NA".
        /// </summary>
        private string GetCommonLabel(AccessoryMacroPhysicalButton mkey)
        {
            if (IsMKey(mkey))
                return mkey.ToString();
            return "NA";
        }

        /// <summary>
        /// Analytics function: "ContextMenu" when the action came from a slot's popup, "MacroList"
        /// when it came from the list.
        /// </summary>
        private string GetCommonFunction(bool isMkey)
        {
            if (isMkey)
                return "ContextMenu";
            return "MacroList";
        }
        #endregion
        private void HPA_DeleteMacroClick()
        {
            MacroModel.Common_DeleteMacroClick("MacroList", _analyticsService);
        }

        /// <summary>
        /// Without an argument this logs as a list action. PopupEditButtonClick passes the slot
        /// key, so it logs as a context-menu action with that key's name.
        /// </summary>
        private void HPA_EditMacroClick(AccessoryMacroPhysicalButton mkey = default)
        {
            var label = GetCommonLabel(mkey);
            var function = GetCommonFunction(IsMKey(mkey));
            MacroModel.Common_EditMacroClick(label, function, _analyticsService);
        }

        private void HPA_UnassignMacroClick(AccessoryMacroPhysicalButton mkey = default)
        {
            var label = GetCommonLabel(mkey);
            var function = GetCommonFunction(IsMKey(mkey));
            MacroModel.Common_UnassignMacroClick(label, function, _analyticsService);
        }
        #endregion

    }
}
