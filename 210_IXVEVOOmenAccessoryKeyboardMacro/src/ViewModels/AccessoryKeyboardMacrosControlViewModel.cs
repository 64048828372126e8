/*
 * Drives a macro screen for the five P-keys of the Keyboard_Woodstock keyboard: it places each
 * key's button, assignment label and leader lines at fixed coordinates, keeps the list of stored
 * macros, and sends create, edit, assign, delete and restore actions to other screens or to the
 * device. A launch from the module view runs ModuleOnNavigatedInit, which loads every macro from
 * _storageModel, binds them to KeyboardMacroList and marks each P-key with the first macro that
 * holds its label. A return from the creator or assign screen brings a MacroItem parameter, which
 * is merged into _macroListAll by Guid. OnAllMacroCollectionChanged writes every add, remove or
 * replace on that list back to storage. While this view is navigated to, UpdateMacroListEvent
 * messages reassign or reset keys or show a warning beside a key, and while it is active, profile
 * changes reload everything.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Events;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Properties;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Common.Events;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;
using PkeyMenuItem = IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models.PkeyMenuItem;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.ViewModels
{
    public partial class AccessoryKeyboardMacrosControlViewModel : BindableBase, IViewModelBase, INavigationAware, IActiveAware
    {
        #region Fixed Value
        // Pkey button position setting constraints
        //                    Macro button A    Sub button A       Macro button B    Sub button B         Macro button A      Sub button B        Line start pos A  Line end pos A      Line start pos B  Line end pos B        
        private readonly Point PkeyButtonPosition1 = new Point(230, 169); private readonly Point PkeySettingPosition1 = new Point(-20, 53); private readonly Point PkeyButtonPosition2 = new Point(230, 225); private readonly Point PkeySettingPosition2 = new Point(-20, 157); private readonly Point PkeyButtonPosition3 = new Point(230, 281); private readonly Point PkeySettingPosition3 = new Point(-20, 261); private readonly Point PkeyButtonPosition4 = new Point(230, 337); private readonly Point PkeySettingPosition4 = new Point(-20, 365); private readonly Point PkeyButtonPosition5 = new Point(230, 393); private readonly Point PkeySettingPosition5 = new Point(-20, 469);
        /// <summary>
        /// Each row holds the shared start point of one P-key's two leader lines and the two end
        /// points. The setting label's line runs from the start to PkeySettingEndPos, 30 units to
        /// the left (170 to 140). The button's line runs from the start to PkeyButtonEndPos.
        /// GetPkeyButtonCollection copies these points into new Point values for the matching key.
        /// </summary>
        private readonly Point PkeyLineStartPos1 = new Point(170, 101); private readonly Point PkeySettingEndPos1 = new Point(140, 101); private readonly Point PkeyButtonEndPos1 = new Point(230, 155);
        private readonly Point PkeyLineStartPos2 = new Point(170, 205); private readonly Point PkeySettingEndPos2 = new Point(140, 205); private readonly Point PkeyButtonEndPos2 = new Point(220, 253);
        private readonly Point PkeyLineStartPos3 = new Point(170, 309); private readonly Point PkeySettingEndPos3 = new Point(140, 309); private readonly Point PkeyButtonEndPos3 = new Point(220, 309);
        private readonly Point PkeyLineStartPos4 = new Point(170, 412); private readonly Point PkeySettingEndPos4 = new Point(140, 412); private readonly Point PkeyButtonEndPos4 = new Point(220, 363);
        private readonly Point PkeyLineStartPos5 = new Point(170, 510); private readonly Point PkeySettingEndPos5 = new Point(140, 510); private readonly Point PkeyButtonEndPos5 = new Point(240, 451);

        // Pkey Popup position setting constraints
        private readonly double PkeyPopupTop1 = 149;
        /// <summary>
        /// Popup tops step by 56 from 149: 149, 205, 261, 317, 373. This is the same 56 step as the
        /// P-key button rows, which run from y 169 to 393. Each key's PkeyPopupMenuItem carries one
        /// of these tops, and PkeyButtonClick copies the clicked key's top into
        /// PkeyPopupMenu.MenuData.
        /// </summary>
        private readonly double PkeyPopupTop2 = 205;
        private readonly double PkeyPopupTop3 = 261;
        private readonly double PkeyPopupTop4 = 317;
        private readonly double PkeyPopupTop5 = 373;

        // Pkey Warning message popup position setting constraints
        private readonly double WarningMessagePopupTop1 = 49;
        /// <summary>
        /// Each warning top is 100 above the popup top of the same key: 149 - 100 = 49, and so on
        /// up to 373 - 100 = 273. DoAssignFailedCommand picks one of these by key.
        /// </summary>
        private readonly double WarningMessagePopupTop2 = 105;
        private readonly double WarningMessagePopupTop3 = 161;
        private readonly double WarningMessagePopupTop4 = 217;
        private readonly double WarningMessagePopupTop5 = 273;

        const string PkeyPrefix = "P";
        const string MkeyPrefix = "M";
        #endregion

        #region Private Variable

        /// <summary>
        /// Storage and HID commands are fixed to the Keyboard_Woodstock device. The same storage
        /// model goes to the creator and assign screens through CreateMacroParameters, so those
        /// screens write to this store.
        /// </summary>
        private IAccessoryMacroItemStorageModel _storageModel = new AccessoryMacroItemStorageModel("AccMacros", AccessoryType.Keyboard_Woodstock);
        /// <summary>
        /// Sends the restore-all and single-key reset commands to the keyboard. Like the storage
        /// model, it is bound to Keyboard_Woodstock when it is constructed.
        /// </summary>
        private IAccessoryMacroHIDCommandModel _hidCommandModel = new AccessoryMacroHIDCommandModelV2(AccessoryType.Keyboard_Woodstock);

        private IMenuItem _moduleHeader;
        private string _backgroundImage;
        /// <summary>
        /// ToString gives "Keyboard_Woodstock", so the format "{0}_" builds the prefix
        /// "Keyboard_Woodstock_". Each short-label conversion in this class strips that prefix,
        /// turning the key name Keyboard_Woodstock_P3 into "P3".
        /// </summary>
        private readonly AccessoryType _deviceType = AccessoryType.Keyboard_Woodstock;
        /// <summary>
        /// The same list instance is passed as SupportMacroModes on each navigation to the creator
        /// or assign screen. Mouse event recording is switched off separately in those parameters.
        /// </summary>
        private readonly List<AccessoryMacroType> _supportModesParameter = new List<AccessoryMacroType> { AccessoryMacroType.Shortcut, AccessoryMacroType.Multikey, AccessoryMacroType.Launcher, AccessoryMacroType.MediaKey };

        #region Top Menus
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private IMenuItem _createNewButton;
        private IMenuItem _restoreDefaultsButton;
        #endregion

        #region Pkey Buttons
        /// <summary>
        /// Holds P1 to P5, built once in the constructor. Each key's MacrokeyData points at the
        /// macro object currently shown on it, or is null when the key is unassigned.
        /// </summary>
        private ObservableCollection<AccessoryKeyboardMacrosPkey> _pkeyButtonCollection;
        /// <summary>
        /// A single popup shared by all five keys. PkeyButtonClick loads it with the clicked key,
        /// and the popup's New, Edit and Assign handlers read AssignedPkey and MacrokeyData back
        /// from it.
        /// </summary>
        private AccessoryKeyboardMacrosPkeyPopup _popupSubMenuItem;
        /// <summary>
        /// Carries the popup's position and visibility. MenuData holds the top as a string and
        /// MenuName holds the clicked key's setting label.
        /// </summary>
        private PkeyMenuItem _pkeyPopupMenu;
        #endregion

        #region Macro List
        private KeyboardMacroListControlViewModel _keyboardMacroList;
        /// <summary>
        /// Null until the first load in ModuleOnNavigatedInit completes. This is the collection
        /// KeyboardMacroList shows. Each add, remove or replace on it is written to storage by
        /// OnAllMacroCollectionChanged, so code in this class persists a macro by changing this
        /// list.
        /// </summary>
        private ObservableCollection<AccessoryMacroItem> _macroListAll;
        #endregion

        #region Tutorial
        private IMenuItem _tutorialMenuItem;
        private IMenuItem _tutorialFinishTip;
        #endregion

        #region Warning Message
        private IMenuItem _warningMsgItem;
        #endregion

        private readonly IRegionManager _regionManager;
        private readonly IAnalyticsService _analyticsService;
        const string KeyboardMacrosGroupName = "KeyboardMocrosGroup";
        #endregion

        #region Constructor
        /// <summary>
        /// Builds every menu and key item before the view binds to it. The macro data is not loaded
        /// here but in ModuleOnNavigatedInit, so KeyboardMacroList has no collection until the view
        /// is navigated to.
        /// </summary>
        public AccessoryKeyboardMacrosControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            _regionManager = regionManager;
            _analyticsService = analyticsService;

            BackgroundImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            ModuleHeader = ModuleHeaderItem;
            ModeMenuCollection = GetModeMenuCollection();
            CreateNewButton = GetCreateNewButton();
            RestoreDefaultsButton = GetRestoreDefaultsButton();
            PkeyButtonCollection = GetPkeyButtonCollection();
            PkeyPopupMenu = GetDefaultPopupMenuItem();
            PkeyPopupSubMenu = GetPkeyPopupSubMenuItem();
            TutorialMenuItem = GetTutorialMenuItem();
            TutorialFinishTip = GetTutorialFinishTip();
            WarningMessageItem = GetWarningMessageItem();
            // The list's row buttons call back into this view model: Edit opens the creator for
            // that macro, and Delete removes it from _macroListAll and from any key that shows it.
            KeyboardMacroList = new KeyboardMacroListControlViewModel()
            {
                EditCommand = EditButtonClickCommand,
                DeleteCommand = DeleteButtonClickCommand
            };

            // The profile-change subscription follows IsActive, not navigation. Because the setter
            // raises IsActiveChanged only when the value changes, the subscribe and unsubscribe
            // calls alternate.
            IsActiveChanged += OnActiveChanged;
        }
        #endregion

        #region Command

        private DelegateCommand<object> _pkeyButtonClickCommand;
        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<object> _editButtonClickCommand;
        private DelegateCommand<object> _deleteButtonClickCommand;
        private DelegateCommand<string> _tutorialClickCommand;
        private DelegateCommand<string> _tutorialTipClickCommand;
        private DelegateCommand<string> _warningMessageClickCommand;
        private DelegateCommand<string> _popupNewClickCommand;
        private DelegateCommand<string> _popupEditClickCommand;
        private DelegateCommand<string> _popupAssignClickCommand;

        /// <summary>
        /// Each command is created on first read and cached in its field, so repeated reads return
        /// the same instance. The menu and key items built in the constructor capture these
        /// instances.
        /// </summary>
        private DelegateCommand<object> PkeyButtonClickCommand => _pkeyButtonClickCommand ?? (_pkeyButtonClickCommand = new DelegateCommand<object>(PkeyButtonClick));
        public DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));
        private DelegateCommand<object> EditButtonClickCommand => _editButtonClickCommand ?? (_editButtonClickCommand = new DelegateCommand<object>(EditButtonClick));
        private DelegateCommand<object> DeleteButtonClickCommand => _deleteButtonClickCommand ?? (_deleteButtonClickCommand = new DelegateCommand<object>(DeleteButtonClick));
        public DelegateCommand<string> TutorialClickCommand => _tutorialClickCommand ?? (_tutorialClickCommand = new DelegateCommand<string>(TutorialButtonClick));
        public DelegateCommand<string> TutorialTipClickCommand => _tutorialTipClickCommand ?? (_tutorialTipClickCommand = new DelegateCommand<string>(TutorialTipClick));
        public DelegateCommand<string> WarningMessageClickCommand => _warningMessageClickCommand ?? (_warningMessageClickCommand = new DelegateCommand<string>(WarningMessageClick));
        private DelegateCommand<string> PopupNewClickCommand => _popupNewClickCommand ?? (_popupNewClickCommand = new DelegateCommand<string>(PopupNewButtonClick));
        private DelegateCommand<string> PopupEditClickCommand => _popupEditClickCommand ?? (_popupEditClickCommand = new DelegateCommand<string>(PopupEditButtonClick));
        private DelegateCommand<string> PopupAssignClickCommand => _popupAssignClickCommand ?? (_popupAssignClickCommand = new DelegateCommand<string>(PopupAssignButtonClick));

        /// <summary>
        /// Each mode button's MenuData holds an AccessoryMacroFilter name, which is parsed back
        /// here. Only All sets KeyboardMacroList back to the full list; any other filter leaves the
        /// shown list as it is.
        /// </summary>
        private void ModeMenuClick(string obj)
        {
            AccessoryMacroFilter filter;
            Enum.TryParse<AccessoryMacroFilter>(obj, out filter);
            if (filter == AccessoryMacroFilter.All)
            {
                // Assigns the same collection instance that ModuleOnNavigatedInit loaded, so edits
                // made through the list still reach OnAllMacroCollectionChanged.
                KeyboardMacroList.MacroListCollection = _macroListAll;
            }
        }

        /// <summary>
        /// Builds the parameter set that both the creator screen and the assign screen receive. A
        /// null macroItem is replaced with a new item holding only a fresh Guid, so the target
        /// always gets a MacroItem with an id. The Macrokey and MacroList entries are added only
        /// when they are given, so their absence tells the target that no key or list was passed.
        /// </summary>
        private NavigationParameters CreateMacroParameters(AccessoryMacroItem macroItem = null, AccessoryKeyboardMacrosPkey pkey = null, ObservableCollection<AccessoryMacroItem> macroList = null)
        {
            var parameters = new NavigationParameters();

            if (macroItem == null)
            {
                macroItem = new AccessoryMacroItem { Guid = Guid.NewGuid().ToString() };
            }

            parameters.Add("KeyMacroStorageModel", _storageModel);
            parameters.Add("LaunchFrom", "AccessoryKeyboardMacrosControl");
            parameters.Add("MacroItem", macroItem);
            parameters.Add("SupportMacroModes", _supportModesParameter);
            parameters.Add("SupportMouseEventRecord", false);
            // DeviceType is sent as the enum name string "Keyboard_Woodstock", not as the enum
            // value.
            parameters.Add("DeviceType", AccessoryType.Keyboard_Woodstock.ToString());

            if (pkey != null)
            {
                parameters.Add("Macrokey", pkey);
            }

            if (macroList != null)
            {
                parameters.Add("MacroList", macroList);
            }

            return parameters;
        }

        /// <summary>
        /// The steps run in order. The device reset is awaited first; then every applied-button
        /// record is deleted and the table is reloaded; last, ModuleOnNavigatedInit reloads macros
        /// from storage and relabels the keys. This handler is async void, so nothing awaits it,
        /// and an exception thrown after the await surfaces on the UI context.
        /// </summary>
        private async void RestoreDefaultsButtonClick(string obj)
        {
            MacroModel.Common_RestoreDefaultClick(_analyticsService);
            await _hidCommandModel.RestoreDeviceToDefault();
            _storageModel.AppliedButtonHelper.DeleteAllAppliedButtons();
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();
            ModuleOnNavigatedInit();

        }

        /// <summary>
        /// obj is compared by reference with each key's PkeyButtonMenuItem. Only the key whose
        /// button item is obj is handled; an obj that matches no key leaves the popup unchanged.
        /// For the matching key, the shared popup takes that key's popup top (205 for P2) and its
        /// setting label, and the sub-menu takes the key and its macro.
        /// </summary>
        private void PkeyButtonClick(object obj)
        {
            foreach (var pkey in PkeyButtonCollection)
            {
                AccessoryKeyboardMacrosPkey _currentPkey = pkey;
                PkeyMenuItem menuItem = pkey.PkeyPopupMenuItem as PkeyMenuItem;
                if (_currentPkey.PkeyButtonMenuItem == obj)
                {
                    // Settling Pkey tag position
                    PkeyPopupMenu.MenuName = _currentPkey.PkeySettingMenuItem.MenuName;
                    PkeyPopupMenu.MenuData = menuItem.MenuTop.ToString();
                    PkeyPopupMenu.MenuVisibility = true;

                    // Settling Pkey tag content
                    PkeyPopupSubMenu.MacrokeyData = _currentPkey.MacrokeyData;
                    // Strips the device prefix to get the short label: Keyboard_Woodstock_P2
                    // becomes "P2". This is the form macros keep in AppliedButtons.
                    var label = _currentPkey.Key.ToString().Replace(string.Format("{0}_", _deviceType), "");
                    PkeyPopupSubMenu.AssignedPkey = _currentPkey;
                    // Edit is enabled only when the key's macro lists this key's short label. With
                    // no macro, the null-conditional yields null and ?? false disables Edit.
                    PkeyPopupSubMenu.PopupEditMenuItem.MenuEnabled = _currentPkey.MacrokeyData?.AppliedButtons.Contains(label) ?? false;
                }
            }
        }

        /// <summary>
        /// Passes no item and no key, so CreateMacroParameters makes a new item with a fresh Guid.
        /// If the list has not loaded yet, _macroListAll is null and the MacroList entry is left
        /// out.
        /// </summary>
        private void CreateNewButtonClick(string obj)
        {
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(null, null, _macroListAll));
        }

        /// <summary>
        /// obj must be an AccessoryMacroItem, or the cast throws InvalidCastException. The key
        /// passed along is the first P-key, in P1 to P5 order, whose macro has the same Guid. A
        /// macro that sits on no key goes with pkey null, so no Macrokey parameter is sent.
        /// </summary>
        private void EditButtonClick(object obj)
        {
            var macroItem = (AccessoryMacroItem)obj;
            AccessoryKeyboardMacrosPkey pkey = null;
            foreach (var pkeyOne in PkeyButtonCollection)
            {
                if (macroItem.Guid == pkeyOne.MacrokeyData?.Guid)
                {
                    pkey = pkeyOne;
                    break;
                }
            }
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(macroItem, pkey, _macroListAll));
        }

        private async void DeleteButtonClick(object obj)
        {
            var macroItem = (AccessoryMacroItem)obj;
            // If the item is in the list, this raises a Remove change, so
            // OnAllMacroCollectionChanged deletes the macro from storage and reloads the applied
            // table. ObservableCollection raises no change for an item that is not present.
            _macroListAll.Remove(macroItem);
            // Every key that showed this macro, matched by Guid, goes back to the unassigned label
            // and style with no macro data.
            foreach (var pkey in PkeyButtonCollection)
            {
                var pkeyMacro = pkey.MacrokeyData;
                if (pkeyMacro != null && macroItem.Guid == pkeyMacro.Guid)
                {
                    pkey.MacrokeyData = null;
                    pkey.PkeySettingMenuItem.MenuName = Resources.Text_Unassigned;
                    pkey.PkeySettingMenuItem.AssignTextStyle = Constants.PkeyUnassignTextStyle;
                }
            }

            if (macroItem != null)
            {
                // Awaited only after the keys are relabelled, so the labels change before this
                // call completes.
                await AccessoryMacroHelper.DisableMacroByItem(macroItem);
            }
        }

        /// <summary>
        /// Dismissing the warning only hides it. Its MenuData top stays until DoAssignFailedCommand
        /// sets the next one.
        /// </summary>
        private void WarningMessageClick(object obj)
        {
            WarningMessageItem.MenuVisibility = false;
        }

        /// <summary>
        /// Starts a new macro that already carries the clicked key. This depends on PkeyButtonClick
        /// having set AssignedPkey first.
        /// </summary>
        private void PopupNewButtonClick(string obj)
        {
            AccessoryMacroItem macroItemUnassign = new AccessoryMacroItem();
            macroItemUnassign.Guid = Guid.NewGuid().ToString();
            macroItemUnassign.AppliedButtons = new ObservableCollection<string>();
            // The token added is the full enum name, for example "Keyboard_Woodstock_P1", not the
            // short "P1" that the checks elsewhere use. ModuleOnNavigatedInit rewrites such full
            // names to the short label on its next load.
            string label = PkeyPopupSubMenu.AssignedPkey.Key.ToString();
            macroItemUnassign.AppliedButtons.Add(label);

            //Pkey new/edit popup command handler
            PkeyPopupMenu.MenuVisibility = false;
            // The popup is hidden before navigating away, so it is closed when this view is shown
            // again.
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(macroItemUnassign, PkeyPopupSubMenu.AssignedPkey, _macroListAll));
        }

        /// <summary>
        /// Edits the macro that PkeyButtonClick stored on the popup. If that key had no macro,
        /// MacrokeyData is null and CreateMacroParameters gives the creator a new item with a fresh
        /// Guid instead.
        /// </summary>
        private void PopupEditButtonClick(string obj)
        {
            //Pkey new/edit popup command handler
            AccessoryMacroItem macroItem = PkeyPopupSubMenu.MacrokeyData;
            PkeyPopupMenu.MenuVisibility = false;
            _regionManager.RequestNavigate("EntireRegion", "MacroCreatorControl", CreateMacroParameters(macroItem, PkeyPopupSubMenu.AssignedPkey, _macroListAll));
        }

        /// <summary>
        /// Opens the assign screen rather than the creator, with the same parameters as Edit, after
        /// logging the keyboard module category.
        /// </summary>
        private void PopupAssignButtonClick(string obj)
        {
            //Pkey assign popup command handler
            AccessoryMacroItem macroItem = PkeyPopupSubMenu.MacrokeyData;
            PkeyPopupMenu.MenuVisibility = false;
            MacroModel.Track_ModuleCategory(MacroModel.Category_Keyboard, MacroModel.ModuleName_Keyboard);
            _regionManager.RequestNavigate("EntireRegion", "MacroAssignControl", CreateMacroParameters(macroItem, PkeyPopupSubMenu.AssignedPkey, _macroListAll));
        }
        #endregion

        #region Method

        #region Init UI Data
        /// <summary>
        /// This is async void, so callers continue before the load finishes, and the key labels
        /// below are set only after GetAllMacroItemsAsync completes. The CollectionChanged handler
        /// is attached to the newly returned collection before that collection is bound to the
        /// list, so changes made later through the list are saved.
        /// </summary>
        private async void ModuleOnNavigatedInit()
        {
            _macroListAll = await _storageModel.GetAllMacroItemsAsync();
            _macroListAll.CollectionChanged += OnAllMacroCollectionChanged;
            KeyboardMacroList.MacroListCollection = _macroListAll;

            // Migrates each key's token from the full enum name to the short label, for example
            // "OmenKeyboardLight_P3" to "P3", and marks the key assigned. The first macro in list
            // order that holds the full name or the short label wins, and the loop breaks. Later
            // macros holding the same full name are not visited and keep it.
            foreach (var pkey in PkeyButtonCollection)
            {
                // Builds the two forms of the same key: the full enum name, for example
                // "Keyboard_Woodstock_P4", and the short label "P4" left after the device prefix
                // is stripped.
                var assignedButtonsToken = pkey.Key.ToString();
                var assignedButtonToken = pkey.Key.ToString().Replace(string.Format("{0}_", _deviceType), "");
                bool isAppliedButton = false;
                foreach (var item in _macroListAll)
                {
                    var assignedButtons = item.AppliedButtons;
                    // Remove returns true only when the full-name token was present. A macro that
                    // already holds the short label also matches. The non-short-circuit operator
                    // keeps the full-name token removed either way.
                    if (assignedButtons.Remove(assignedButtonsToken) | assignedButtons.Contains(assignedButtonToken))
                    {
                        // The short label is added only if it is missing, so it is never
                        // duplicated. These edits change items, not _macroListAll itself, so
                        // OnAllMacroCollectionChanged does not run and nothing is saved here.
                        isAppliedButton = true;
                        if (!assignedButtons.Contains(assignedButtonToken))
                        {
                            assignedButtons.Add(assignedButtonToken);
                        }

                        // The key keeps a reference to the macro object itself, which
                        // DeleteButtonClick and EditButtonClick later match by Guid.
                        pkey.MacrokeyData = item;
                        pkey.PkeySettingMenuItem.MenuName = item.Name;
                        pkey.PkeySettingMenuItem.AssignTextStyle = Constants.PkeyAssignTextStyle;

                        break;
                    }
                }

                // A key that no macro claims is reset, which also clears any macro left on it from
                // an earlier load.
                if (!isAppliedButton)
                {
                    pkey.PkeySettingMenuItem.MenuName = Resources.Text_Unassigned;
                    pkey.PkeySettingMenuItem.AssignTextStyle = Constants.PkeyUnassignTextStyle;
                    pkey.MacrokeyData = null;
                }
            }
        }

        /// <summary>
        /// Writes each list change to storage one item at a time, awaiting each save or delete in
        /// turn. Replace saves only the new item. Move and Reset reach no case, so for them only
        /// the applied table is reloaded. The reload runs after all awaits, once the writes have
        /// finished. Because the handler is async void, the collection change itself returns before
        /// the writes finish.
        /// </summary>
        private async void OnAllMacroCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var value in e.NewItems)
                    {
                        var macroItem = value as AccessoryMacroItem;
                        await _storageModel.SaveMacroItemAsync(macroItem, true);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (var value in e.OldItems)
                    {
                        var macroItem = value as AccessoryMacroItem;
                        await _storageModel.DeleteMacroItemAsync(macroItem);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    foreach (var value in e.NewItems)
                    {
                        var macroItem = value as AccessoryMacroItem;
                        await _storageModel.SaveMacroItemAsync(macroItem, true);
                    }
                    break;
            }
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();
        }

        /// <summary>
        /// A linear search by Guid that returns the index of the first match, or -1. Example: for
        /// Guids [a, b, c], an item with Guid b gives 1 and an item with Guid d gives -1. The
        /// string == compares ordinally and is case-sensitive.
        /// </summary>
        private int GetMacroItemIndex(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            int retIndex = -1;
            for (int lpc = 0; lpc < macroList.Count; lpc++)
            {
                if (macroList[lpc].Guid == macroItem.Guid)
                {
                    retIndex = lpc;
                    break;
                }
            }

            return retIndex;
        }

        /// <summary>
        /// Replaces the item at the index of the same Guid, so the list raises a Replace. When that
        /// list is _macroListAll, the new item is saved. A Guid that is not in the list leaves the
        /// list unchanged.
        /// </summary>
        private void UpdateMacroItemFilterList(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            int indexOfUpdateItem = GetMacroItemIndex(macroList, macroItem);
            if (indexOfUpdateItem >= 0)
            {
                macroList[indexOfUpdateItem] = macroItem;
            }
        }

        /// <summary>
        /// Removes the first item with the same Guid. On _macroListAll this raises a Remove, which
        /// deletes the item from storage.
        /// </summary>
        private void RemoveMacroItemFromFilterList(ObservableCollection<AccessoryMacroItem> macroList, AccessoryMacroItem macroItem)
        {
            int indexOfUpdateItem = GetMacroItemIndex(macroList, macroItem);
            if (indexOfUpdateItem >= 0)
            {
                macroList.RemoveAt(indexOfUpdateItem);
            }
        }

        #endregion

        #region Button Click Handle

        /// <summary>
        /// Unlike CreateMacroParameters, this passes only LaunchFrom. The analytics click is logged
        /// before navigating.
        /// </summary>
        private void TutorialButtonClick(string obj)
        {
            var parameters = new NavigationParameters();
            parameters.Add("LaunchFrom", "AccessoryKeyboardMacrosControl");

            MacroModel.Common_TutorialClick(_analyticsService);

            _regionManager.RequestNavigate("EntireRegion", "MacroTutorialControl", parameters);
        }

        private void TutorialTipClick(string obj)
        {
            TutorialFinishTip.MenuVisibility = false;
        }

        #endregion

        #endregion

        #region Property

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get { return _modeMenuCollection; }
            set
            {
                SetProperty(ref _modeMenuCollection, value);
            }
        }

        /// <summary>
        /// Builds three filter buttons in one group, with All checked at the start. MenuData is the
        /// filter's enum name, which ModeMenuClick parses back. The Mouse button's visibility is
        /// read from DeviceModel once, when the constructor builds this collection. A style lookup
        /// gives null when the resource is not a Style.
        /// </summary>
        public ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = Resources.Text_ALL,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = AccessoryMacroFilter.All.ToString(),
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
                    MenuChecked = true,
                    MenuGroupName = KeyboardMacrosGroupName,
                    MenuVisibility = true
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_KEYBOARD,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = AccessoryMacroFilter.Keyboard.ToString(),
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = KeyboardMacrosGroupName,
                    MenuVisibility = true
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_Mouse,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = AccessoryMacroFilter.Mouse.ToString(),
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = KeyboardMacrosGroupName,
                    MenuVisibility = DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Mouse)
                }
            };
        }

        #region TopNav properties
        /// <summary>
        /// Builds a new item on every read. The constructor reads it once into ModuleHeader, which
        /// holds the bound value.
        /// </summary>
        public IMenuItem ModuleHeaderItem
        {
            get
            {
                var moduleHeader = new MenuItem()
                {
                    MenuName = Resources.Text_Macros,
                    MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
                };
                return moduleHeader;
            }
        }

        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set
            {
                SetProperty(ref _backgroundImage, value);
            }
        }

        public IMenuItem ModuleHeader
        {
            get
            {
                return _moduleHeader;
            }
            set
            {
                SetProperty(ref _moduleHeader, value);
            }
        }

        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }
        public string ModeMenuLabel { get; set; }

        public IMenuItem CreateNewButton
        {
            get
            {
                return _createNewButton;
            }
            set
            {
                SetProperty(ref _createNewButton, value);
            }
        }

        public IMenuItem RestoreDefaultsButton
        {
            get
            {
                return _restoreDefaultsButton;
            }
            set
            {
                SetProperty(ref _restoreDefaultsButton, value);
            }
        }
        #endregion

        #region Macro List
        public KeyboardMacroListControlViewModel KeyboardMacroList
        {
            get
            {
                return _keyboardMacroList;
            }
            set
            {
                SetProperty(ref _keyboardMacroList, value);
            }
        }
        #endregion

        #region Create New button
        /// <summary>
        /// The command is a new DelegateCommand made here, not one of the cached fields. MenuData
        /// is null, so CreateNewButtonClick receives a null string, which it does not use.
        /// </summary>
        public IMenuItem GetCreateNewButton()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Create_New,
                MenuCommand = new DelegateCommand<string>(CreateNewButtonClick),
                MenuData = null,
                MenuEnabled = true
            };
        }
        #endregion

        #region Restore Defaults button
        /// <summary>
        /// Like Create New, this gets its own command instance, and the null MenuData goes unused
        /// by RestoreDefaultsButtonClick.
        /// </summary>
        public IMenuItem GetRestoreDefaultsButton()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Restore_Defaults,
                MenuCommand = new DelegateCommand<string>(RestoreDefaultsButtonClick),
                MenuData = null,
                MenuEnabled = true
            };
        }
        #endregion

        #region Pkey Buttons
        public ObservableCollection<AccessoryKeyboardMacrosPkey> PkeyButtonCollection
        {
            get
            {
                return _pkeyButtonCollection;
            }
            set
            {
                SetProperty(ref _pkeyButtonCollection, value);
            }
        }

        public AccessoryKeyboardMacrosPkeyPopup PkeyPopupSubMenu
        {
            get
            {
                return _popupSubMenuItem;
            }
            set
            {
                SetProperty(ref _popupSubMenuItem, value);
            }
        }

        /// <summary>
        /// Builds P1 to P5 in order, which is the order every loop over PkeyButtonCollection
        /// visits; EditButtonClick's first match and the label migration in ModuleOnNavigatedInit
        /// depend on that order. For key n, the button item sits at x 230, y 169 + 56(n-1), and the
        /// setting label at x -20, y 53 + 104(n-1). Setting labels start hidden until a drag
        /// begins. Only the button item gets PkeyButtonClickCommand; the popup item carries only
        /// the popup top.
        /// </summary>
        public ObservableCollection<AccessoryKeyboardMacrosPkey> GetPkeyButtonCollection()
        {
            ObservableCollection<AccessoryKeyboardMacrosPkey> pkeyCollection = new ObservableCollection<AccessoryKeyboardMacrosPkey>();

            pkeyCollection.Add(new AccessoryKeyboardMacrosPkey(_analyticsService)
            {
                PkeyButtonMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_P1,
                    MenuLeft = PkeyButtonPosition1.X,
                    MenuTop = PkeyButtonPosition1.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos1.X, PkeyLineStartPos1.Y),
                    MenuLineEndPos = new Point(PkeyButtonEndPos1.X, PkeyButtonEndPos1.Y),
                    MenuVisibility = true,
                    MenuPkeyCommand = PkeyButtonClickCommand,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeyButtonStyle"] as Style
                },
                PkeySettingMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_Unassigned,
                    MenuLeft = PkeySettingPosition1.X,
                    MenuTop = PkeySettingPosition1.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos1.X, PkeyLineStartPos1.Y),
                    MenuLineEndPos = new Point(PkeySettingEndPos1.X, PkeySettingEndPos1.Y),
                    MenuVisibility = false,
                    MenuPkeyCommand = null,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeySettingStyle"] as Style,
                    AssignTextStyle = Constants.PkeyUnassignTextStyle
                },
                PkeyPopupMenuItem = new PkeyMenuItem()
                {
                    MenuTop = PkeyPopupTop1
                },
                Key = AccessoryMacroPhysicalButton.Keyboard_Woodstock_P1
            });

            pkeyCollection.Add(new AccessoryKeyboardMacrosPkey(_analyticsService)
            {
                PkeyButtonMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_P2,
                    MenuLeft = PkeyButtonPosition2.X,
                    MenuTop = PkeyButtonPosition2.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos2.X, PkeyLineStartPos2.Y),
                    MenuLineEndPos = new Point(PkeyButtonEndPos2.X, PkeyButtonEndPos2.Y),
                    MenuVisibility = true,
                    MenuPkeyCommand = PkeyButtonClickCommand,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeyButtonStyle"] as Style
                },
                PkeySettingMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_Unassigned,
                    MenuLeft = PkeySettingPosition2.X,
                    MenuTop = PkeySettingPosition2.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos2.X, PkeyLineStartPos2.Y),
                    MenuLineEndPos = new Point(PkeySettingEndPos2.X, PkeySettingEndPos2.Y),
                    MenuVisibility = false,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeySettingStyle"] as Style,
                    AssignTextStyle = Constants.PkeyUnassignTextStyle
                },
                PkeyPopupMenuItem = new PkeyMenuItem()
                {
                    MenuTop = PkeyPopupTop2
                },
                Key = AccessoryMacroPhysicalButton.Keyboard_Woodstock_P2
            });

            pkeyCollection.Add(new AccessoryKeyboardMacrosPkey(_analyticsService)
            {
                PkeyButtonMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_P3,
                    MenuLeft = PkeyButtonPosition3.X,
                    MenuTop = PkeyButtonPosition3.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos3.X, PkeyLineStartPos3.Y),
                    MenuLineEndPos = new Point(PkeyButtonEndPos3.X, PkeyButtonEndPos3.Y),
                    MenuVisibility = true,
                    MenuPkeyCommand = PkeyButtonClickCommand,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeyButtonStyle"] as Style
                },
                PkeySettingMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_Unassigned,
                    MenuLeft = PkeySettingPosition3.X,
                    MenuTop = PkeySettingPosition3.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos3.X, PkeyLineStartPos3.Y),
                    MenuLineEndPos = new Point(PkeySettingEndPos3.X, PkeySettingEndPos3.Y),
                    MenuVisibility = false,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeySettingStyle"] as Style,
                    AssignTextStyle = Constants.PkeyUnassignTextStyle
                },
                PkeyPopupMenuItem = new PkeyMenuItem()
                {
                    MenuTop = PkeyPopupTop3
                },
                Key = AccessoryMacroPhysicalButton.Keyboard_Woodstock_P3
            });

            pkeyCollection.Add(new AccessoryKeyboardMacrosPkey(_analyticsService)
            {
                PkeyButtonMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_P4,
                    MenuLeft = PkeyButtonPosition4.X,
                    MenuTop = PkeyButtonPosition4.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos4.X, PkeyLineStartPos4.Y),
                    MenuLineEndPos = new Point(PkeyButtonEndPos4.X, PkeyButtonEndPos4.Y),
                    MenuVisibility = true,
                    MenuPkeyCommand = PkeyButtonClickCommand,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeyButtonStyle"] as Style
                },
                PkeySettingMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_Unassigned,
                    MenuLeft = PkeySettingPosition4.X,
                    MenuTop = PkeySettingPosition4.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos4.X, PkeyLineStartPos4.Y),
                    MenuLineEndPos = new Point(PkeySettingEndPos4.X, PkeySettingEndPos4.Y),
                    MenuVisibility = false,
                    MenuPkeyCommand = null,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeySettingStyle"] as Style,
                    AssignTextStyle = Constants.PkeyUnassignTextStyle
                },
                PkeyPopupMenuItem = new PkeyMenuItem()
                {
                    MenuTop = PkeyPopupTop4
                },
                Key = AccessoryMacroPhysicalButton.Keyboard_Woodstock_P4
            });

            pkeyCollection.Add(new AccessoryKeyboardMacrosPkey(_analyticsService)
            {
                PkeyButtonMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_P5,
                    MenuLeft = PkeyButtonPosition5.X,
                    MenuTop = PkeyButtonPosition5.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos5.X, PkeyLineStartPos5.Y),
                    MenuLineEndPos = new Point(PkeyButtonEndPos5.X, PkeyButtonEndPos5.Y),
                    MenuVisibility = true,
                    MenuPkeyCommand = PkeyButtonClickCommand,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeyButtonStyle"] as Style
                },
                PkeySettingMenuItem = new PkeyMenuItem()
                {
                    MenuName = Resources.Text_Unassigned,
                    MenuLeft = PkeySettingPosition5.X,
                    MenuTop = PkeySettingPosition5.Y,
                    MenuLineStartPos = new Point(PkeyLineStartPos4.X, PkeyLineStartPos5.Y),
                    MenuLineEndPos = new Point(PkeySettingEndPos4.X, PkeySettingEndPos5.Y),
                    MenuVisibility = false,
                    MenuPkeyCommand = null,
                    MenuStyle = Application.Current.Resources["AccessoryKbMacrosPkeySettingStyle"] as Style,
                    AssignTextStyle = Constants.PkeyUnassignTextStyle
                },
                PkeyPopupMenuItem = new PkeyMenuItem()
                {
                    MenuTop = PkeyPopupTop5
                },
                Key = AccessoryMacroPhysicalButton.Keyboard_Woodstock_P5
            });

            return pkeyCollection;
        }

        public PkeyMenuItem PkeyPopupMenu
        {
            get
            {
                return _pkeyPopupMenu;
            }
            set
            {
                SetProperty(ref _pkeyPopupMenu, value);
            }
        }

        /// <summary>
        /// Hidden at the start and positioned at P1's top, 149, until PkeyButtonClick moves it to
        /// the clicked key.
        /// </summary>
        public PkeyMenuItem GetDefaultPopupMenuItem()
        {
            return new PkeyMenuItem()
            {
                MenuData = PkeyPopupTop1.ToString(),
                MenuVisibility = false
            };
        }

        #endregion

        #region Tutorial
        public IMenuItem TutorialMenuItem
        {
            get
            {
                return _tutorialMenuItem;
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
                return _tutorialFinishTip;
            }
            set
            {
                SetProperty(ref _tutorialFinishTip, value);
            }
        }

        /// <summary>
        /// Opens the tutorial through TutorialClickCommand.
        /// </summary>
        private IMenuItem GetTutorialMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Tutorial,
                MenuCommand = TutorialClickCommand,
            };
        }

        /// <summary>
        /// Hidden until OnNavigatedTo returns with a Tutorial flag while the stored state is
        /// unfinished. MenuData holds the confirm text, and TutorialTipClick hides the tip again.
        /// </summary>
        private IMenuItem GetTutorialFinishTip()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Tutorilal_YouCanReplayTutorial,
                MenuCommand = TutorialTipClickCommand,
                MenuVisibility = false,
                MenuData = Resources.Text_GotIt,
            };
        }
        #endregion

        #region Warning Message
        public IMenuItem WarningMessageItem
        {
            get
            {
                return _warningMsgItem;
            }
            set
            {
                SetProperty(ref _warningMsgItem, value);
            }
        }
        #endregion

        #region Pkey Popup Menu Sub Item
        /// <summary>
        /// Edit starts disabled, and PkeyButtonClick enables it for each key as it is clicked. All
        /// three entries use the cached popup commands, which read the key from AssignedPkey rather
        /// than from a command parameter.
        /// </summary>
        public AccessoryKeyboardMacrosPkeyPopup GetPkeyPopupSubMenuItem()
        {
            var popupSubMenuItem = new AccessoryKeyboardMacrosPkeyPopup();
            popupSubMenuItem.PopupNewMenuItem = new MenuItem()
            {
                MenuName = Resources.Text_New,
                MenuCommand = PopupNewClickCommand,
            };
            popupSubMenuItem.PopupEditMenuItem = new MenuItem()
            {
                MenuName = Resources.Text_Edit,
                MenuCommand = PopupEditClickCommand,
                MenuEnabled = false
            };
            popupSubMenuItem.PopupAssignMenuItem = new MenuItem()
            {
                MenuName = Resources.Text_Assign,
                MenuCommand = PopupAssignClickCommand,
            };
            return popupSubMenuItem;
        }
        #endregion

        #region Warning Message Tip
        /// <summary>
        /// Hidden until DoAssignFailedCommand sets its top and shows it; WarningMessageClick hides
        /// it again.
        /// </summary>
        public IMenuItem GetWarningMessageItem()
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
        #endregion

        #region IActiveAware

        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Subscribes to profile changes while the view is active and unsubscribes when it stops
        /// being active, so OnProfileChanged reloads only for the active view.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (this.IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        private bool _isActive;
        /// <summary>
        /// Raises IsActiveChanged only when the value really changes, so setting the same value
        /// twice subscribes only once.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    if (IsActiveChanged != null)
                    {
                        IsActiveChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Override INavigationAware

        /// <summary>
        /// A profile switch reloads the whole macro list and the key labels from storage, replacing
        /// the in-memory list with a new collection.
        /// </summary>
        private void OnProfileChanged()
        {
            ModuleOnNavigatedInit();
        }

        /// <summary>
        /// Handles two kinds of entry. With no parameters, the module was opened directly, so the
        /// full load runs and the tutorial starts if it was never finished. Otherwise the view is
        /// returning from the creator or assign screen and merges the MacroItem it brought. The
        /// Contains check keeps UpdateMacroListEvent from being subscribed twice when the view is
        /// navigated to again.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {

            var param = navigationContext.Parameters;
            if (!UpdateMacroListEvent.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                UpdateMacroListEvent.Instance.Subscribe(OnReceiveUpdateMacroListEvent);
            }
            MacroModel.Track_ModuleCategory(MacroModel.Category_Keyboard, "D&A_SEQUENCER");

            // Processing return from Macro Create/Edit
            if (!string.IsNullOrEmpty(param.ToString()))
            {
                // The returned item is matched by Guid: a known Guid replaces the stored copy and
                // a new Guid is appended. Either change is saved by the collection handler. This
                // path expects _macroListAll to be loaded already.
                var currentMacroItem = (AccessoryMacroItem)param["MacroItem"];

                if (currentMacroItem != null)
                {
                    //Update existing item or add new item.
                    int foundIdx = GetMacroItemIndex(_macroListAll, currentMacroItem);
                    if (foundIdx >= 0)
                    {
                        _macroListAll[foundIdx] = currentMacroItem;
                    }
                    else
                    {
                        _macroListAll.Add(currentMacroItem);
                    }
                }

                // A Tutorial value shows the finish tip only while the stored state is still
                // false, and then saves the returned flag as the new state. For example, returning
                // with false after an unfinished tutorial shows the tip and keeps the state false,
                // so the tip shows again the next time.
                bool? triggerTutorial = (bool?)param["Tutorial"];
                if (triggerTutorial != null)
                {
                    if (_storageModel.GetTutorialFinishState(AccessoryMacroFilter.Keyboard) == false)
                    {
                        TutorialFinishTip.MenuVisibility = true;
                    }

                    _storageModel.SaveTutorialFinishState(AccessoryMacroFilter.Keyboard, (bool)triggerTutorial);
                }
            }
            else //No param is launch from module view.
            {
                ModuleOnNavigatedInit();
                // On a direct launch with an unfinished tutorial, the view navigates straight to
                // the tutorial.
                if (_storageModel.GetTutorialFinishState(AccessoryMacroFilter.Keyboard) == false)
                {
                    TutorialButtonClick(string.Empty);
                }
            }

            // Subscribed on each arrival and removed in OnNavigatedFrom.
            DragEvent.Instance.Subscribe(OnReceiveDraggingEvent);
            // Both tracking calls get a fresh Guid, so no two visits share an id.
            _analyticsService.TrackView(Guid.NewGuid().ToString(), "Macros");

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + Guid.NewGuid().ToString() + ", ViewData=" + "Macros");
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance on every navigation to the view, so
        /// fields such as _macroListAll survive between visits. OnNavigatedTo depends on this when
        /// it merges a returned macro.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Drops both message subscriptions when leaving, so assign events sent while another
        /// screen is shown are not handled here. Profile changes are handled through IsActive
        /// instead.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (UpdateMacroListEvent.Instance.Contains(OnReceiveUpdateMacroListEvent))
            {
                UpdateMacroListEvent.Instance.Unsubscribe(OnReceiveUpdateMacroListEvent);
            }
            DragEvent.Instance.Unsubscribe(OnReceiveDraggingEvent);
        }

        /// <summary>
        /// Begin shows the setting labels of all five keys, and any other drag state hides all
        /// five.
        /// </summary>
        private void OnReceiveDraggingEvent(DragState state)
        {
            if (state == DragState.Begin)
            {
                foreach (var item in PkeyButtonCollection)
                {
                    item.PkeySettingMenuItem.MenuVisibility = true;
                }
            }
            else
            {
                foreach (var item in PkeyButtonCollection)
                {
                    item.PkeySettingMenuItem.MenuVisibility = false;
                }
            }
        }

        /// <summary>
        /// Data is cast according to Command: a macro item for AssignMacro, and a physical button
        /// for AssignDefault and AssignFailed. A Data of another type throws InvalidCastException,
        /// and unknown commands are ignored.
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
                default:
                    break;
            }
        }

        /// <summary>
        /// The assigned macro takes its keys from every other macro, is stored (replacing the copy
        /// with the same Guid, which saves it) and its name is shown on each key it holds.
        /// </summary>
        private void DoAssignMacroCommand(AccessoryMacroItem macroItem)
        {
            // Example: macro A holds [P1, P2] and macro B arrives holding [P2, P3]. A loses P2 and
            // keeps [P1]. These removals change only A's AppliedButtons, so they raise no change
            // on _macroListAll and are not saved here.
            foreach (var item in _macroListAll)
            {
                if (item.Guid != macroItem.Guid)
                {
                    foreach (var button in macroItem.AppliedButtons)
                    {
                        item.AppliedButtons.Remove(button);
                    }
                }
            }
            int foundIdx = GetMacroItemIndex(_macroListAll, macroItem);
            if (foundIdx >= 0)
            {
                _macroListAll[foundIdx] = macroItem;
            }
            else
            {
                _macroListAll.Add(macroItem);
            }
            // Updates only the keys the assigned macro holds, P2 and P3 in the example. A key that
            // lost its macro to another assignment is not relabelled by this loop.
            foreach (var pkey in PkeyButtonCollection)
            {
                var assignedButtonToken = pkey.Key.ToString().Replace(string.Format("{0}_", _deviceType), "");
                if (macroItem.AppliedButtons.Contains(assignedButtonToken))
                {
                    pkey.MacrokeyData = macroItem;
                    pkey.PkeySettingMenuItem.MenuName = macroItem.Name;
                    pkey.PkeySettingMenuItem.AssignTextStyle = Constants.PkeyAssignTextStyle;
                }
            }
        }

        /// <summary>
        /// Returns one key to the unassigned look, deletes its applied-button record and removes
        /// its short label from every macro; for example, Keyboard_Woodstock_P2 becomes "P2". It
        /// then resets the key on the device. The label removals change items only, so the list
        /// handler does not save them. Because this is async void, the event handler returns before
        /// the device command finishes.
        /// </summary>
        private async void DoAssignDefaultCommand(AccessoryMacroPhysicalButton key)
        {
            foreach (var pkey in PkeyButtonCollection)
            {
                if (pkey.Key == key)
                {
                    pkey.PkeySettingMenuItem.MenuName = Resources.Text_Unassigned;
                    pkey.PkeySettingMenuItem.AssignTextStyle = Constants.PkeyUnassignTextStyle;
                }
            }
            var itemName = key.ToString();
            _storageModel.AppliedButtonHelper.DeleteAppliedButton(key);
            var item = itemName.Replace(string.Format("{0}_", _deviceType), "");
            foreach (var macroItem in _macroListAll)
            {
                macroItem.AppliedButtons.Remove(item);
            }

            // The hardware index is looked up first by device type, then by key, and is sent as a
            // single byte.
            byte hwEnum = Core.UI.Common.Models.AccessoryMacro.MacroItemHelper.HardwareIndexHelper.MacroHardwareIndexTable[_deviceType][key];
            await _hidCommandModel.SetKeyToDefault(hwEnum);
        }

        /// <summary>
        /// The generic P1 to P5 values and the Keyboard_Woodstock ones pick the same top; for P3
        /// that is 161. A key that matches no case leaves MenuData at its previous top, and the
        /// warning is still shown.
        /// </summary>
        private void DoAssignFailedCommand(AccessoryMacroPhysicalButton pkey)
        {
            switch (pkey)
            {
                case AccessoryMacroPhysicalButton.P1:
                case AccessoryMacroPhysicalButton.Keyboard_Woodstock_P1:
                    WarningMessageItem.MenuData = WarningMessagePopupTop1.ToString();
                    break;
                case AccessoryMacroPhysicalButton.P2:
                case AccessoryMacroPhysicalButton.Keyboard_Woodstock_P2:
                    WarningMessageItem.MenuData = WarningMessagePopupTop2.ToString();
                    break;
                case AccessoryMacroPhysicalButton.P3:
                case AccessoryMacroPhysicalButton.Keyboard_Woodstock_P3:
                    WarningMessageItem.MenuData = WarningMessagePopupTop3.ToString();
                    break;
                case AccessoryMacroPhysicalButton.P4:
                case AccessoryMacroPhysicalButton.Keyboard_Woodstock_P4:
                    WarningMessageItem.MenuData = WarningMessagePopupTop4.ToString();
                    break;
                case AccessoryMacroPhysicalButton.P5:
                case AccessoryMacroPhysicalButton.Keyboard_Woodstock_P5:
                    WarningMessageItem.MenuData = WarningMessagePopupTop5.ToString();
                    break;
            }

            WarningMessageItem.MenuVisibility = true;
        }

        #region Analytsc Tracking
        /// <summary>
        /// True for the ten P-key values, both generic and Keyboard_Woodstock. The default None and
        /// every other button give false.
        /// </summary>
        private bool IsPKey(AccessoryMacroPhysicalButton pkey = AccessoryMacroPhysicalButton.None)
        {
            if (pkey == AccessoryMacroPhysicalButton.P1 ||
                pkey == AccessoryMacroPhysicalButton.P2 ||
                pkey == AccessoryMacroPhysicalButton.P3 ||
                pkey == AccessoryMacroPhysicalButton.P4 ||
                pkey == AccessoryMacroPhysicalButton.P5 ||
                pkey == AccessoryMacroPhysicalButton.Keyboard_Woodstock_P1 ||
                pkey == AccessoryMacroPhysicalButton.Keyboard_Woodstock_P2 ||
                pkey == AccessoryMacroPhysicalButton.Keyboard_Woodstock_P3 ||
                pkey == AccessoryMacroPhysicalButton.Keyboard_Woodstock_P4 ||
                pkey == AccessoryMacroPhysicalButton.Keyboard_Woodstock_P5)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the analytics label: the enum name for a P-key, for example
        /// "Keyboard_Woodstock_P1", and "NA" for any other button.
        /// </summary>
        private string GetCommonLabel(AccessoryMacroPhysicalButton pkey)
        {
            if (IsPKey(pkey))
            {
                return pkey.ToString();
            }
            else
            {
                return "NA";
            }
        }

        /// <summary>
        /// A P-key action is reported as coming from "ContextMenu", and any other action from
        /// "MacroList".
        /// </summary>
        private string GetCommonFunction(bool isPkey)
        {
            if (isPkey)
            {
                return "ContextMenu";
            }
            else
            {
                return "MacroList";
            }
        }

        /// <summary>
        /// Reports a Create New click with the label and source derived above. With no key, the
        /// default None gives "NA" and "MacroList".
        /// </summary>
        private void HPA_CreateNewClick(AccessoryMacroPhysicalButton pkey = AccessoryMacroPhysicalButton.None)
        {
            var label = GetCommonLabel(pkey);
            var function = GetCommonFunction(IsPKey(pkey));
            MacroModel.Common_CreateNewClick(label, function, _analyticsService);
        }

        /// <summary>
        /// Delete is reported with the fixed source "MacroList" and no key label.
        /// </summary>
        private void HPA_DeleteMacroClick()
        {
            MacroModel.Common_DeleteMacroClick("MacroList", _analyticsService);
        }

        /// <summary>
        /// Uses the same label and source rules as HPA_CreateNewClick, for an edit.
        /// </summary>
        private void HPA_EditMacroClick(AccessoryMacroPhysicalButton pkey = AccessoryMacroPhysicalButton.None)
        {
            var label = GetCommonLabel(pkey);
            var function = GetCommonFunction(IsPKey(pkey));
            MacroModel.Common_EditMacroClick(label, function, _analyticsService);
        }

        /// <summary>
        /// Uses the same label and source rules as HPA_CreateNewClick, for an unassign.
        /// </summary>
        private void HPA_UnassignMacroClick(AccessoryMacroPhysicalButton pkey = AccessoryMacroPhysicalButton.None)
        {
            var label = GetCommonLabel(pkey);
            var function = GetCommonFunction(IsPKey(pkey));
            MacroModel.Common_UnassignMacroClick(label, function, _analyticsService);
        }
        #endregion

        #endregion
    }
}
