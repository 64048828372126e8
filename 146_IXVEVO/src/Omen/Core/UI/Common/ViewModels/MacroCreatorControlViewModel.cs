/*
 * Drives a macro editor screen: OnNavigatedTo reads the macro, storage model, existing macro list
 * and supported modes from Prism navigation parameters, clones the macro into MacroItem and opens
 * its mode. ModeMenuClick switches MacroItem.MacroType, refreshes that mode's controls and
 * navigates MacroCreatorFeatureRegion to the mode's sub-view. Key and mouse input arrive through
 * handlers registered on the global hook singleton while a text box has focus or a multi-key
 * recording runs, and ExecuteStopRecordingButtonCommand removes them. Save is gated by
 * SaveButtonCommandCanExecute, then stores the item, updates the caller's key object, navigates
 * FeatureRegion back and deactivates the screen in EntireRegion.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro;
using WpfAnimatedGif;
using WinForms = System.Windows.Forms;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using IXVEVO.Omen.Core.Common.MessageHook;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// One instance holds the state of every macro mode, since it implements each mode's view model
    /// interface next to INavigationAware; all mode-specific regions below read and write the same
    /// MacroItem.
    /// </summary>
    public class MacroCreatorControlViewModel : BindableBase, IMacroCreatorShortCutControlViewModel, IMacroCreatorViewModel, IMacroCreatorLauncherControlViewModel, IMacroCreatorMultiKeyControlViewModel, IMacroCreatorTextControlViewModel, INavigationAware
    {
        private readonly IRegionManager _regionManager;
        private readonly IAnalyticsService _analyticsService;
        private IMenuItem _saveButtonMenuItem;
        private DelegateCommand<string> _saveButtonCommand;
        private DelegateCommand<object> _saveButtonMouseEnterCommand;
        private DelegateCommand<object> _saveButtonMouseLeaveCommand;
        private IMenuItem _cancelButtonMenuItem;
        private DelegateCommand<string> _cancelButtonCommand;
        private DelegateCommand<object> _cancelButtonMouseEnterCommand;
        private DelegateCommand<object> _cancelButtonMouseLeaveCommand;


        private readonly DelegateCommand<string> _modeMenuCommand;
        private DelegateCommand<string> _macroNameTextChangedCammand;
        private readonly ObservableCollection<IMenuItem> _modeMenuCollection;
        private AccessoryMacroItem _macroItem;
        /// <summary>
        /// Storage controller taken from the "KeyMacroStorageModel" navigation parameter; it stays
        /// null until OnNavigatedTo has run, and ExecuteSaveButtonCommand awaits its
        /// SaveMacroItemAsync.
        /// </summary>
        private IAccessoryMacroItemStorageModel _storageModel { get; set; }
        /// <summary>
        /// Group name shared by all mode menu items built in GetModeMenu, so they act as one group
        /// of choices.
        /// </summary>
        private const string ModeMenuGroupName = "MacroCreatorMode";
        /// <summary>
        /// Value of the "LaunchFrom" parameter: Save navigates FeatureRegion back to it, and the
        /// DPI code compares it with view names to pick the slider, its range and its labels. When
        /// it is empty, Save skips storing and only stops recording and closes.
        /// </summary>
        private string _navigationTarget;
        private object _currentView;
        /// <summary>
        /// Whatever object the caller passed as "Macrokey"; being dynamic, its UpdateMacroItem call
        /// in Save is bound at run time.
        /// </summary>
        private dynamic _macroKey;
        /// <summary>
        /// Copy of the caller's macro list used for duplicate-name checks and default names;
        /// OnNavigatedTo removes the entries that carry the edited macro's name so keeping that
        /// name is not reported as a duplicate.
        /// </summary>
        private List<AccessoryMacroItem> _macroListAll;        
        private string _warningMessageLabelContent;
        private string _macroUnAssignedHeaderText;
        private string _macroTypeDescription;
        private TooltipControlViewModel _modeTooltip;
        private DelegateCommand<string> _tipCloseButtonCommand;
        private DelegateCommand<string> _tipOpenButtonCommand;

        /// <summary>
        /// Maps each macro type to its mode menu item; SetSupportModes shows only supported types
        /// and OnNavigatedTo checks the entry of the loaded macro's type.
        /// </summary>
        private Dictionary<AccessoryMacroType, MenuItem> _macroSupportModeTable;
        /// <summary>
        /// True when the supported modes include DPI; then headers use the button wording instead
        /// of the key wording.
        /// </summary>
        private bool _isMouse;
        private bool _isTipOpen;
        /// <summary>
        /// Parsed from the "DeviceType" parameter; Save copies it into the macro only for DPI
        /// macros and writes AccessoryType.None otherwise.
        /// </summary>
        private AccessoryType _deviceType;
        /// <summary>
        /// Finds, on first use, the first view in EntireRegion whose ToString contains
        /// "MacroCreatorControl" and caches it for Save and Cancel to deactivate. If none matches,
        /// the field stays null and the search repeats on the next read.
        /// </summary>
        private object CurrentView
        {
            get
            {
                if (_currentView == null)
                {
                    foreach (var view in _regionManager.Regions["EntireRegion"].Views)
                    {
                        if (view.ToString().Contains("MacroCreatorControl"))
                        {
                            _currentView = view;
                            break;
                        }
                    }
                }

                return _currentView;
            }
        }
        /// <summary>
        /// Builds the Save and Cancel menu items, the mode tooltip, the mode command and the mode
        /// table, then subscribes to session changes. _modeMenuCommand is assigned before the
        /// GetModeMenu calls because each mode item copies that field into MenuCommand when it is
        /// built.
        /// </summary>
        public MacroCreatorControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            _regionManager = regionManager;
            _analyticsService = analyticsService;

            SaveButtonMenuItem = new MenuItem()
            {
                MenuName = Resources.Accessory_MacroCreator_Text_Save,
                MenuCommand = SaveButtonCommand
            };

            CancelButtonMenuItem = new MenuItem()
            {
                MenuName = Resources.Text_Cancel,
                MenuCommand = CancelButtonCommand
            };
            // Tooltip starts with empty text; ModeMenuClick fills in the tutorial text of the
            // chosen mode.
            ModeToolTip = new TooltipControlViewModel(string.Empty, PopMsgType.Up, null);
            _modeMenuCommand = new DelegateCommand<string>(ModeMenuClick);

            _macroSupportModeTable = new Dictionary<AccessoryMacroType, MenuItem>();


            // Each mode item carries its enum name as MenuData, which ModeMenuClick parses back
            // into an AccessoryMacroType.
            _macroSupportModeTable.Add(AccessoryMacroType.Shortcut, GetModeMenu(Resources.Accessory_MacroCreator_Text_KeyStroke, AccessoryMacroType.Shortcut.ToString()));
            _macroSupportModeTable.Add(AccessoryMacroType.Multikey, GetModeMenu(Resources.Accessory_MacroCreator_Text_MultiKey, AccessoryMacroType.Multikey.ToString()));
            _macroSupportModeTable.Add(AccessoryMacroType.Mouse, GetModeMenu(Resources.Accessory_MacroCreator_Text_MouseAction, AccessoryMacroType.Mouse.ToString()));
            _macroSupportModeTable.Add(AccessoryMacroType.Launcher, GetModeMenu(Resources.Accessory_MacroCreator_Text_Launcher, AccessoryMacroType.Launcher.ToString()));
            _macroSupportModeTable.Add(AccessoryMacroType.MediaKey, GetModeMenu(Resources.Accessory_MacroCreator_Text_Media, AccessoryMacroType.MediaKey.ToString()));
            _macroSupportModeTable.Add(AccessoryMacroType.DPI, GetModeMenu(Resources.Accessory_MacroCreator_Text_Sniper, AccessoryMacroType.DPI.ToString()));
            _macroSupportModeTable.Add(AccessoryMacroType.Text, GetModeMenu(Resources.Accessory_MacroCreator_Text_Text, AccessoryMacroType.Text.ToString()));

            // The order of this collection is the order the modes are exposed through
            // ModeMenuCollection; all items start hidden until SetSupportModes shows the supported
            // ones.
            if (_modeMenuCollection == null)
            {
                _modeMenuCollection = new ObservableCollection<IMenuItem>
                {
                    _macroSupportModeTable[AccessoryMacroType.Shortcut],
                    _macroSupportModeTable[AccessoryMacroType.Multikey],
                    _macroSupportModeTable[AccessoryMacroType.Mouse],
                    _macroSupportModeTable[AccessoryMacroType.Launcher],
                    _macroSupportModeTable[AccessoryMacroType.MediaKey],
                    _macroSupportModeTable[AccessoryMacroType.DPI],
                    _macroSupportModeTable[AccessoryMacroType.Text]
                };
            }

            // The handler stops a running recording and appends missing key-ups when a session
            // change with flag value 7 arrives.
            OmenHwndSourceHook.Instance.RegisterUserSessionChangeEvent(UserSessionChangeEventHandler);
        }

        /// <summary>
        /// Builds one hidden, unchecked mode item; the style comes from application resources and
        /// is null if the key is missing, because of the as cast.
        /// </summary>
        private MenuItem GetModeMenu(string name,string data)
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuCommand = _modeMenuCommand,
                MenuData = data,
                MenuStyle = Application.Current.Resources["MacroCreatorModeMenuButtonStyle"] as Style,
                MenuChecked = false,
                MenuVisibility = false,
                MenuGroupName = ModeMenuGroupName
            };
        }

        #region APP Mode
        //describe for the App Mode.
        public string MacroHeaderText
        {
            get { return _macroHeaderText; }
            set { SetProperty(ref _macroHeaderText, value); }
        }

        //describe for the macro which has not assigned.
        public string MacroUnAssignedHeaderText
        {
            get { return _macroUnAssignedHeaderText; }
            set { SetProperty(ref _macroUnAssignedHeaderText, value); }
        }
        //Tooltip description about the current mode.
        public TooltipControlViewModel ModeToolTip
        {
            get { return _modeTooltip; }
            set { SetProperty(ref _modeTooltip, value); }
        }
        //describe for the current Macro Type.
        public string MacroTypeDescription
        {
            get { return _macroTypeDescription; }
            set { SetProperty(ref _macroTypeDescription, value); }
        }
        //list for the Macro modes.
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get { return _modeMenuCollection; }
        }

        //"Save" on right top
        public IMenuItem SaveButtonMenuItem
        {
            get { return _saveButtonMenuItem; }
            set
            {
                SetProperty(ref _saveButtonMenuItem, value);
            }
        }

        //"Cancel" on right top:
        public IMenuItem CancelButtonMenuItem
        {
            get { return _cancelButtonMenuItem; }
            set
            {
                SetProperty(ref _cancelButtonMenuItem, value);
            }
        }

        public string WarningMessageLabelContent
        {
            get { return _warningMessageLabelContent; }
            set
            {
                SetProperty(ref _warningMessageLabelContent, value);
            }
        }

        public bool IsTipOpen
        {
            get { return _isTipOpen; }
            set
            {
                SetProperty(ref _isTipOpen, value);
            }
        }

        /// <summary>
        /// Created lazily with a CanExecute check; ExecuteMacroNameTextChangedCommand raises
        /// RaiseCanExecuteChanged so the check and its warning text are re-evaluated after edits.
        /// </summary>
        public DelegateCommand<string> SaveButtonCommand =>
            _saveButtonCommand ?? (_saveButtonCommand = new DelegateCommand<string>(ExecuteSaveButtonCommand, SaveButtonCommandCanExecute));

        /// <summary>
        /// Save, Cancel, Clear All and Stop Recording hover commands toggle _disabledMouseRecording
        /// so clicks on those buttons are not recorded as mouse entries.
        /// </summary>
        public DelegateCommand<object> SaveButtonMouseEnterCommand =>
            _saveButtonMouseEnterCommand ?? (_saveButtonMouseEnterCommand = new DelegateCommand<object>(ExecuteSaveButtonMouseEnterCommand));

        public DelegateCommand<object> SaveButtonMouseLeaveCommand =>
            _saveButtonMouseLeaveCommand ?? (_saveButtonMouseLeaveCommand = new DelegateCommand<object>(ExecuteSaveButtonMouseLeaveCommand));

        public DelegateCommand<string> CancelButtonCommand =>
            _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand<string>(ExecuteCancelButtonCommand));

        public DelegateCommand<object> CancelButtonMouseEnterCommand =>
            _cancelButtonMouseEnterCommand ?? (_cancelButtonMouseEnterCommand = new DelegateCommand<object>(ExecuteCancelButtonMouseEnterCommand));

        public DelegateCommand<object> CancelButtonMouseLeaveCommand =>
            _cancelButtonMouseLeaveCommand ?? (_cancelButtonMouseLeaveCommand = new DelegateCommand<object>(ExecuteCancelButtonMouseLeaveCommand));

        public DelegateCommand<string> TipCloseButtonCommand =>
            _tipCloseButtonCommand ?? (_tipCloseButtonCommand = new DelegateCommand<string>(ExecuteTipCloseButtonCommand));

        public DelegateCommand<string> TipOpenButtonCommand =>
            _tipOpenButtonCommand ?? (_tipOpenButtonCommand = new DelegateCommand<string>(ExecuteTipOpenButtonCommand));

        public DelegateCommand<string> MacroNameTextChangedCammand =>
            _macroNameTextChangedCammand ?? (_macroNameTextChangedCammand = new DelegateCommand<string>(ExecuteMacroNameTextChangedCommand));

        public AccessoryMacroItem MacroItem
        {
            get { return _macroItem; }
            set
            {
                SetProperty(ref _macroItem, value);
            }
        }

        public string MacroNameLabelContent
        {
            get { return Resources.Accessory_MacroCreator_Text_MacroName; }
        }

        public string MacroNameTextBoxHint
        {
            get { return Resources.Accessory_MacroCreator_Text_MacroName_Hint; }
        }

        /// <summary>
        /// Returns true when the current mode has nothing to save and, for launcher, multi-key,
        /// shortcut and text modes, sets the matching warning. Mouse and media values are enums,
        /// whose ToString is never empty, so those modes never count as empty; DPI never does
        /// either. A type not listed keeps the initial true and so blocks saving.
        /// </summary>
        private bool IsMacroTypeEmpty()
        {
            //macro type
            var result = true;
            switch (MacroItem.MacroType)
            {
                case AccessoryMacroType.Launcher:
                    result = string.IsNullOrEmpty(MacroItem.ApplicationPath);
                    if (result)
                    {
                        WarningMessageLabelContent = Resources.Accessory_MacroCreator_Text_ApplicationCannotBeLeftBlank;
                    }
                    break;
                case AccessoryMacroType.Multikey:
                    result = MacroItem.MultiKey.Count == 0;
                    if (result)
                    {
                        WarningMessageLabelContent = Resources.Accessory_MacroCreator_Text_RecordASequenceToSaveTheMacro;
                    }
                    break;
                case AccessoryMacroType.Shortcut:
                    result = MacroItem.ShortcutKey.Count == 0;
                    if (result)
                    {
                        WarningMessageLabelContent = Resources.Accessory_MacroCreator_Text_KeyCombinationCannotBeLeftBlank;
                    }
                    break;
                case AccessoryMacroType.Text:
                    result = string.IsNullOrEmpty(MacroItem.CustomText);
                    if (result)
                    {
                        WarningMessageLabelContent = Resources.Accessory_MacroCreator_Text_CustomTextCannotBeLeftBlank;
                    }
                    break;
                case AccessoryMacroType.Mouse:
                    result = string.IsNullOrEmpty(MacroItem.MouseAction.ToString());
                    break;
                case AccessoryMacroType.MediaKey:
                    result = string.IsNullOrEmpty(MacroItem.MediaKey.ToString());
                    break;
                case AccessoryMacroType.DPI:
                    result = false;
                    break;
            }

            return result;
        }
        //can save?
        private bool SaveButtonCommandCanExecute(string parameter)
        {
            var flag = true;

            //is macro type empty
            if (MacroItem != null)
            {
                //is the same name
                if (_macroListAll.Where(x => x.Name.Equals(MacroItem.Name)).Count() != 0)
                {
                    WarningMessageLabelContent = string.Format(Resources.Accessory_MacroCreator_Text_Error_Duplicated_Name, MacroItem.Name);
                    flag = false;
                }
                else if (string.IsNullOrEmpty(MacroItem.Name) || string.IsNullOrWhiteSpace(MacroItem.Name))
                {
                    WarningMessageLabelContent = Resources.Accessory_MacroCreator_Text_Error_Blank_Name;
                    flag = false;
                }
                else if (!string.IsNullOrEmpty(MacroItem.Name))
                {
                    flag = !IsMacroTypeEmpty();
                }
            }

            return flag;
        }

        /// <summary>
        /// Clears the warning first, then re-queries CanExecute, which may set a new warning; also
        /// run whenever the multi-key collection changes.
        /// </summary>
        private void ExecuteMacroNameTextChangedCommand(string data)
        {
            WarningMessageLabelContent = string.Empty;
            SaveButtonCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Acts only when the payload flags equal 7. A running recording is stopped, pairing
        /// multi-key entries first; a shortcut macro then gets key-ups appended for keys still
        /// held.
        /// </summary>
        private void UserSessionChangeEventHandler(UserSessionChangeEventObject obj)
        {
            if ((int)(IntPtr)obj.Payload.Flags == 7)
            {
                if (RecodingImageVisibility)
                {
                    if (MacroItem.MacroType == AccessoryMacroType.Multikey)
                        PairRecordKeys(MacroItem.MultiKey);

                    StopRecordingButtonCommand.Execute(null);
                }

                if (MacroItem is { MacroType: AccessoryMacroType.Shortcut })
                    PairRecordKeys(MacroItem.ShortcutKey);
            }
        }

        /// <summary>
        /// Appends a KeyUp for every recorded down that has no later release. Each entry other than
        /// delay, KeyUp, MouseDown and MouseUp pushes a synthetic KeyUp, which is popped at once if
        /// any later non-delay entry has the same InputKey. Remaining ups are appended in stack
        /// order, so the last pressed key is released first. Example: Down A, Down B with no ups
        /// appends Up B, then Up A.
        /// </summary>
        private void PairRecordKeys(ObservableCollection<AccessoryMacroKey> keys)
        {
            if (keys == null)
                return;

            var stack = new Stack<AccessoryMacroKey>();

            for (var i = 0; i < keys.Count; i++)
            {
                if (keys[i].MacroKeyType != AccessoryMacroKeyType.DelayTime
                    && keys[i].MacroKeyType != AccessoryMacroKeyType.KeyUp
                    && keys[i].MacroKeyType != AccessoryMacroKeyType.MouseDown
                    && keys[i].MacroKeyType != AccessoryMacroKeyType.MouseUp)
                {

                    // The synthetic up copies the key identity and adds 128 to the scan code, the
                    // same offset the live key-up handlers use.
                    var pairKey = new AccessoryMacroKey()
                    {
                        VirtualKeyCode = keys[i].VirtualKeyCode,
                        ScanCode = keys[i].ScanCode + 128,
                        InputKey = keys[i].InputKey,
                        MacroKeyType = AccessoryMacroKeyType.KeyUp,
                        ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow.png",
                        IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png",
                        ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush,
                    };
                    stack.Push(pairKey);

                    // Any later entry with the same InputKey counts as the release, whatever its
                    // type; the pop removes the entry pushed just above.
                    for (var j = i + 1; j < keys.Count; j++)
                    {
                        if (keys[j].MacroKeyType != AccessoryMacroKeyType.DelayTime
                            && keys[i].InputKey == keys[j].InputKey)
                        {
                            stack.Pop();
                            break;
                        }
                    }
                }
            }

            // The count is read once because every Pop shrinks the stack.
            var stackCount = stack.Count;
            for (var i = 0; i < stackCount; i++)
            {
                keys.Add(stack.Pop());
            }
        }
        //save operation
        private async void ExecuteSaveButtonCommand(string data)
        {
            if (!String.IsNullOrEmpty(_navigationTarget))
            {
                // A non-default insert index means insertion recording may have left consecutive
                // delay entries, so they are merged before storing.
                if (_insertIndex > -1)
                {
                    MergeAdjacentDelay();
                }

                // The parameters hold a reference to MacroItem, so the later changes to DeviceType
                // and ShortcutKey are seen by the target view.
                var parameters = new Prism.Regions.NavigationParameters();
                parameters.Add("MacroItem", MacroItem);
                parameters.Add("EditType", _thisMacroType);

                MacroModel.Creator_SaveClicked(MacroItem.MacroType, _analyticsService);

                if (MacroItem.MacroType == AccessoryMacroType.DPI)
                {
                    MacroItem.DeviceType = _deviceType;
                }
                else
                {
                    MacroItem.DeviceType = AccessoryType.None;
                }

                // Releases for shortcut keys still held are appended before saving, so the stored
                // shortcut has an up for each down.
                if (MacroItem.MacroType is AccessoryMacroType.Shortcut)
                    PairRecordKeys(MacroItem.ShortcutKey);

                await _storageModel.SaveMacroItemAsync(MacroItem, false);

                // Lets the caller's key object take the saved item; the call is resolved at run
                // time because _macroKey is dynamic.
                if (_macroKey != null)
                {
                    _macroKey.UpdateMacroItem(MacroItem);
                }

                _regionManager.RequestNavigate("FeatureRegion", _navigationTarget, parameters);

                // The rating event is published only when the macro is assigned to at least one
                // button.
                if (MacroItem.AppliedButtons.Count > 0)
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
            }

            // Stopping removes every hook handler this screen registered, then the cached view is
            // deactivated in EntireRegion.
            StopRecordingButtonCommand.Execute(null);
            _regionManager.Regions["EntireRegion"].Deactivate(CurrentView);
        }

        /// <summary>
        /// Discards edits: nothing is written to storage; recording handlers are removed before the
        /// screen is deactivated.
        /// </summary>
        private void ExecuteCancelButtonCommand(string data)
        {
            StopRecordingButtonCommand.Execute(null);
            _regionManager.Regions["EntireRegion"].Deactivate(CurrentView);
        }

        private void ExecuteTipCloseButtonCommand(string data)
        {
            IsTipOpen = false;
        }

        private void ExecuteTipOpenButtonCommand(string data)
        {
            IsTipOpen = true;
        }

        /// <summary>
        /// While the pointer is over Cancel, mouse handlers skip events so the click that closes
        /// the screen is not recorded.
        /// </summary>
        private void ExecuteCancelButtonMouseEnterCommand(object obj)
        {
            _disabledMouseRecording = true;
        }

        private void ExecuteCancelButtonMouseLeaveCommand(object obj)
        {
            _disabledMouseRecording = false;
        }

        /// <summary>
        /// Same guard for the Save button.
        /// </summary>
        private void ExecuteSaveButtonMouseEnterCommand(object obj)
        {
            _disabledMouseRecording = true;
        }

        private void ExecuteSaveButtonMouseLeaveCommand(object obj)
        {
            _disabledMouseRecording = false;
        }

        /// <summary>
        /// Switches the macro to the mode named in the menu data, sets that mode's tutorial text
        /// and description and refreshes its controls. If the name does not parse, actionType keeps
        /// the enum's default value. The media mode disables the tooltip button instead of setting
        /// text. Finally the feature sub-region navigates to the view mapped for the type.
        /// </summary>
        private void ModeMenuClick(string obj)
        {
            if (!String.IsNullOrEmpty(obj))
            {
                var appTypeDescription = string.Empty;
                Enum.TryParse<AccessoryMacroType>(obj, out var actionType);
                MacroItem.MacroType = actionType;
                ModeToolTip.TipButton.MenuEnabled = true;
                switch (actionType)
                {
                    case AccessoryMacroType.Shortcut:
                        ModeToolTip.UpdateInfoPop(Resources.Accessory_Tutorial_CreateShortcut);
                        UpdateShortcutView();
                        appTypeDescription = Resources.Accessory_MacroCreator_Text_KeyStroke;
                        break;
                    case AccessoryMacroType.Launcher:
                        ModeToolTip.UpdateInfoPop(Resources.Accessory_Tutorial_LaunchAppOrGame);
                        appTypeDescription = Resources.Accessory_MacroCreator_Text_Launcher;
                        break;
                    case AccessoryMacroType.Multikey:
                        ModeToolTip.UpdateInfoPop(Resources.Accessory_Tutorial_RecordKeyCombination);
                        appTypeDescription = Resources.Accessory_MacroCreator_Text_MultiKey;

                        // Multi-key option rows follow the stored macro: loop count for the
                        // default type, repeat options for the basic repeat type, and the
                        // repeat-times box only for RepeatXtime.
                        NumberOfLoopVisibility = MacroItem.MultiKeyType == AccessoryMultiKeyType.Default;
                        RepeatOptionsVisibility = MacroItem.MultiKeyType == AccessoryMultiKeyType.BasicRepeatOption;
                        RepeatTimesVisibility = MacroItem.RepeatOptions == AccessoryRepeatOptions.RepeatXtime;
                        UpdateMultiKeyView();
                        break;
                    case AccessoryMacroType.Text:
                        ModeToolTip.UpdateInfoPop(Resources.Accessory_Tutorial_CustomTextMessaging);
                        appTypeDescription = Resources.Accessory_MacroCreator_Text_Text;
                        break;
                    case AccessoryMacroType.DPI:
                        ModeToolTip.UpdateInfoPop(Resources.Accessory_Tutorial_DPIDescription);
                        appTypeDescription = Resources.Accessory_Tutorial_DPI;
                        UpdateDPIView();
                        break;
                    case AccessoryMacroType.MediaKey:
                        ModeToolTip.TipButton.MenuEnabled = false;
                        appTypeDescription = Resources.Accessory_MacroCreator_Text_Media;
                        UpdateMediaView();
                        break;
                    case AccessoryMacroType.Mouse:
                        ModeToolTip.UpdateInfoPop(Resources.Accessory_Tutorial_MouseAction);
                        appTypeDescription = Resources.Accessory_Tutorial_Mouse;
                        UpdateMouseView();
                        break;
                }

                // A Guid missing from _macroListAll is treated as a new macro and gets a default
                // name. Once OnNavigatedTo has removed the entries with the edited name, a later
                // mode switch usually finds no match and so renames even an existing macro.
                if (_macroListAll.Find(x => x.Guid == MacroItem.Guid) == null)
                    AssignMacroDefaultName(MacroItem, appTypeDescription);

                // The mode type must have an entry in AccessoryMacroConsts.AccessoryMacroTypes,
                // which gives the view to navigate to.
                var navigationTarget = AccessoryMacroConsts.AccessoryMacroTypes[actionType];
                _regionManager.RequestNavigate("MacroCreatorFeatureRegion", navigationTarget);
            }
        }

        /// <summary>
        /// Each add, insert or removal in the multi-key sequence re-runs the Save validation.
        /// </summary>
        private void OnMultikeyCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            MacroNameTextChangedCammand.Execute(null);
        }

        /// <summary>
        /// Builds "&lt;description&gt; &lt;n&gt;" starting at 1 and, on any clash, increments n and
        /// restarts the scan from the first entry, because the list is unsorted. Example: with
        /// "Keystroke 2" and "Keystroke 1" present, 1 clashes, 2 clashes on the rescan, and the
        /// name becomes "Keystroke 3".
        /// </summary>
        private void AssignMacroDefaultName(AccessoryMacroItem macroItem, string defaultName)
        {
            var number = 1;

            var newName = $"{defaultName} {number}";
            for (var i = 0; i < _macroListAll.Count; i++)
            {
                if (newName == _macroListAll[i].Name)
                {
                    newName = $"{defaultName} {++number}";
                    // Set to -1 so the loop increment restarts the scan at index 0.
                    i = -1;
                }
            }

            macroItem.Name = newName;
        }

        #endregion


        #region INavigationAware
        /// <summary>
        /// Loads the screen from navigation parameters. DeviceType, MacroList, SupportMacroModes
        /// and SupportMouseEventRecord must be present, since they are converted or cast without
        /// null checks. Supported modes are applied before the header text is built, because that
        /// text reads _isMouse.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {

            var navPara = navigationContext.Parameters;
            // Everything is skipped when the parameters render as an empty string.
            if (!string.IsNullOrEmpty(navPara.ToString()))
            {
                // A device type that fails to parse leaves _deviceType at its default value.
                Enum.TryParse<AccessoryType>(navPara["DeviceType"].ToString(), out _deviceType);
                //Macro stroage controller
                _storageModel = navPara["KeyMacroStorageModel"] as IAccessoryMacroItemStorageModel;
                //reference for the collection (for updating after the saving)
                _macroKey = navPara["Macrokey"];

                var collection = navPara["MacroList"] as ObservableCollection<AccessoryMacroItem>;
                // A copy is taken so names can be removed from it without touching the caller's
                // collection.
                _macroListAll = collection.ToList();

                _navigationTarget = navPara["LaunchFrom"]?.ToString();
                _isSupportMouseEventRecord = (bool)navPara["SupportMouseEventRecord"];

                // Sets mode visibility and _isMouse, which the header text below depends on.
                SetSupportModes((List<AccessoryMacroType>)navPara["SupportMacroModes"]);

                _thisMacroType = navPara["EditType"] as string;

                // The screen edits a clone; the caller's item is only replaced through storage and
                // _macroKey when Save runs.
                var appItem = (AccessoryMacroItem)navPara["MacroItem"];
                if (appItem != null)
                {
                    //load macro strcuture from current item object
                    MacroItem = (AccessoryMacroItem)appItem.Clone();
                    

                    // An empty sequence opens with the options grid; a recorded one opens with the
                    // record grid.
                    if (MacroItem.MultiKey.Count == 0)
                    {
                        OptionGridVisibility = true;
                        RecordGridVisibility = false;
                    }
                    else
                    {
                        OptionGridVisibility = false;
                        RecordGridVisibility = true;
                    }

                    _macroSupportModeTable[MacroItem.MacroType].MenuChecked = true;

                    // Runs the mode setup as if the user had clicked the mode, which also
                    // navigates the feature sub-region.
                    ModeMenuClick(MacroItem.MacroType.ToString());
                }

                // Shows the buttons the macro is assigned to, taking the text after the last
                // underscore of each name and joining with ", ". Example: "Btn_G1" and "Btn_G2"
                // give "G1, G2" after the button or key prefix.
                if (MacroItem != null && (MacroItem.AppliedButtons != null && MacroItem.AppliedButtons.Count > 0))
                {
                    string buttons = string.Empty;
                    foreach (var button in MacroItem.AppliedButtons)
                    {
                        var temp = button.Split('_');
                        buttons += (buttons == string.Empty ? temp[temp.Length - 1] : ", " + temp[temp.Length - 1]);
                    }
                    MacroUnAssignedHeaderText = (_isMouse ? Resources.Accessory_MacroAssign_Button : Resources.Accessory_MacroAssign_Key) + ": " + buttons;; 
                }
                else
                {
                    MacroUnAssignedHeaderText = Resources.Text_NoAssigned;
                }

                // MacroItem must be set by this point; each sequence change then re-validates
                // Save.
                MacroItem.MultiKey.CollectionChanged += OnMultikeyCollectionChanged;

                if (MacroItem.Name != null)
                {
                    // Removes same-named entries so the duplicate check does not flag the macro's
                    // own current name.
                    _macroListAll.RemoveAll(x => x.Name.Equals(MacroItem.Name));
                }
            }
        }

        /// <summary>
        /// Shows each mode item only if its type is in supportModes, which must not be null;
        /// _isMouse becomes true exactly when DPI is supported.
        /// </summary>
        private void SetSupportModes(List<AccessoryMacroType> supportModes)
        {
            _isMouse = false;
            foreach (var type in _macroSupportModeTable.Keys)
            {
                var visibility = supportModes.Contains(type);
                _macroSupportModeTable[type].MenuVisibility = visibility;
                if (type == AccessoryMacroType.DPI)
                    _isMouse = visibility;
            }

            MacroHeaderText = _isMouse ? Resources.Text_ButtonAssignments : Resources.Text_KeyAssignments;
        }

        /// <summary>
        /// Returning true makes Prism reuse this existing instance for navigation to the view
        /// instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is released here; hook handlers are removed by Stop Recording, which Save and
        /// Cancel run.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
        #endregion

        #region DPI & PlayOption
        private string _macroHeaderText;
        /// <summary>
        /// Group name shared by the two playback radio items.
        /// </summary>
        private string _playbackOptionGroupName = new Guid().ToString();
        private DelegateCommand<string> _playbackOptionClickCommand;


        /// <summary>
        /// Filled once by InitlizeMenus with Toggle and WhilePressed only; repeat options outside
        /// it are mapped to Toggle in UpdateDPIView.
        /// </summary>
        private Dictionary<AccessoryRepeatOptions, IMenuItem> PlaybackOptionTable = new Dictionary<AccessoryRepeatOptions, IMenuItem>();
        private IMenuItem _playBackRadio_OnOffToggle;
        private IMenuItem _playBackRadio_WhilePressed;
        /// <summary>
        /// Each device slider is created on first use and cached; DpiSlider points to the one
        /// chosen for the current launch target.
        /// </summary>
        private DPISettingSliderMenuItem _dpiSliderMcCree;
        private DPISettingSliderMenuItem _dpiSliderDaffy2;
        private DPISettingSliderMenuItem _dpiSliderDrake2;
        private DPISettingSliderMenuItem _dpiSlider;
        private ControlTemplate _dpiSliderTexts;
        private Thickness _dpiSliderTextsMargin;

        /// <summary>
        /// Shared by both playback radio items; their MenuData holds the option name passed to
        /// OnPlaybackOptionCommand.
        /// </summary>
        private DelegateCommand<string> PlaybackOptionClickCommand
        {
            get { return _playbackOptionClickCommand ?? (_playbackOptionClickCommand = new DelegateCommand<string>(OnPlaybackOptionCommand)); }
        }

        public IMenuItem PlayBackRadio_OnOffToggle
        {
            get { return _playBackRadio_OnOffToggle; }
            set
            {
                SetProperty(ref _playBackRadio_OnOffToggle, value);
            }
        }

        public IMenuItem PlayBackRadio_WhilePressed
        {
            get { return _playBackRadio_WhilePressed; }
            set
            {
                SetProperty(ref _playBackRadio_WhilePressed, value);
            }
        }

        /// <summary>
        /// Default slider, used for any launch target not handled by name, with no converter
        /// parameter.
        /// </summary>
        private DPISettingSliderMenuItem DpiSliderMcCree
        {
            get
            {
                if (_dpiSliderMcCree == null)
                {
                    _dpiSliderMcCree = CreateDpiSliderByStyle("DpiSliderStyle", null);
                }
                return _dpiSliderMcCree;
            }
            set
            {
                SetProperty(ref _dpiSliderMcCree, value);            
            }
        }
        /// <summary>
        /// The pipe-separated string is passed unchanged through MenuTag to the slider style named
        /// with it.
        /// </summary>
        private DPISettingSliderMenuItem DpiSliderDaffy2
        {
            get
            {
                if (_dpiSliderDaffy2 == null)
                {
                    _dpiSliderDaffy2 = CreateDpiSliderByStyle("DpiSliderMax16K50StepStyle", "50|12.5|50|316|4000");
                }
                return _dpiSliderDaffy2;
            }
            set
            {
                SetProperty(ref _dpiSliderDaffy2, value);
            }
        }

        private DPISettingSliderMenuItem DpiSliderDrake2
        {
            get
            {
                if (_dpiSliderDrake2 == null)
                {
                    _dpiSliderDrake2 = CreateDpiSliderByStyle("DpiSliderMax7_2K100StepStyle", "200|25|100|0|0");
                }
                return _dpiSliderDrake2;
            }
            set
            {
                SetProperty(ref _dpiSliderDrake2, value);
            }
        }

        /// <summary>
        /// Builds a slider starting at 1200 in MenuData, later replaced by the macro's DPI in
        /// UpdateDPIView, with red border brushes from the converter and the style from application
        /// resources. Value changes flow to OnDPISliderValueChanged.
        /// </summary>
        private DPISettingSliderMenuItem CreateDpiSliderByStyle(string styleName, string converterParam)
        {
            DPISettingSliderMenuItem slider = new DPISettingSliderMenuItem()
            {
                MenuData = 1200.ToString(),
                MenuEnabled = true,
                MenuChecked = false,
                MenuVisibility = true,
                MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#ffff0000"),
                MenuBorderBrush2 = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#80ff0000"),
                IsShowSliderInfo = true,
                MenuStyle = Application.Current.Resources[styleName] as Style,
                MenuTag = converterParam
            };
            slider.SliderValueChangeHandle += OnDPISliderValueChanged;
            return slider;
        }

        /// <summary>
        /// The slider currently bound; InitlizeDpiSliderStyle assigns it from the cached device
        /// sliders.
        /// </summary>
        public DPISettingSliderMenuItem DpiSlider
        {
            get
            {
                return _dpiSlider;
            }
            set
            {
                SetProperty(ref _dpiSlider, value);
            }
        }
        public ControlTemplate DpiSliderTexts
        {
            get
            {
                return _dpiSliderTexts;
            }
            set
            {
                SetProperty(ref _dpiSliderTexts, value);
            }
        }
        public Thickness DpiSliderTextsMargin
        {
            get
            {
                return _dpiSliderTextsMargin;
            }
            set
            {
                SetProperty(ref _dpiSliderTextsMargin, value);
            }
        }

        /// <summary>
        /// Lower DPI bound for the launch target; the comments give each target's full range.
        /// Example: "Drake2MacroControl" gives 200.
        /// </summary>
        private int _minDpiValue
        {
            get
            {
                switch (_navigationTarget)
                {
                    case "Daffy2MacroControl":
                        //50-16000
                        return 50;
                    case "Drake2MacroControl":
                        //200-7200
                        return 200;
                    default:
                        //100-16000
                        return 100;
                }
            }
        }

        /// <summary>
        /// Upper DPI bound: 7200 for "Drake2MacroControl", the shared maximum constant otherwise.
        /// </summary>
        private int _maxDpiValue
        {
            get
            {
                if (_navigationTarget == "Drake2MacroControl")
                    return 7200;
                return AccessoryMacroConsts.MaxDpiValue;
            }
        }

        /// <summary>
        /// Builds a visible, enabled, unchecked radio item whose MenuData is the option name.
        /// </summary>
        private IMenuItem GetPlaybackRadioButton(AccessoryRepeatOptions _option)
        {
            return new MenuItem()
            {
                MenuData = _option.ToString(),
                MenuCommand = PlaybackOptionClickCommand,
                MenuVisibility = true,
                MenuEnabled = true,
                MenuGroupName = _playbackOptionGroupName,
                MenuChecked = false
            };
        }

        /// <summary>
        /// Must run only once: Dictionary.Add throws on a repeated key, which is why UpdateDPIView
        /// calls it only while the table is empty.
        /// </summary>
        private void InitlizeMenus()
        {
            PlayBackRadio_OnOffToggle = GetPlaybackRadioButton(AccessoryRepeatOptions.Toggle);
            PlayBackRadio_WhilePressed = GetPlaybackRadioButton(AccessoryRepeatOptions.WhilePressed);

            PlaybackOptionTable.Add(AccessoryRepeatOptions.Toggle, PlayBackRadio_OnOffToggle);
            PlaybackOptionTable.Add(AccessoryRepeatOptions.WhilePressed, PlayBackRadio_WhilePressed);
        }

        /// <summary>
        /// Picks the slider, its label template and label margin by launch target; any target other
        /// than the two named ones uses the default set.
        /// </summary>
        private void InitlizeDpiSliderStyle()
        {
            switch (_navigationTarget)
            {
                case "Daffy2MacroControl":
                    DpiSlider = DpiSliderDaffy2;
                    DpiSliderTexts = Application.Current.Resources["DpiSliderMax16K50StepTextBlocks"] as ControlTemplate;
                    DpiSliderTextsMargin = new Thickness(8, -25, 0, 0);
                    break;
                case "Drake2MacroControl":
                    DpiSlider = DpiSliderDrake2;
                    DpiSliderTexts = Application.Current.Resources["DpiSliderMax7_2K100StepTextBlocks"] as ControlTemplate;
                    DpiSliderTextsMargin = new Thickness(5, -25, 0, 0);
                    break;
                default:
                    DpiSlider = DpiSliderMcCree;
                    DpiSliderTexts = Application.Current.Resources["DpiSliderTextBlocks"] as ControlTemplate;
                    DpiSliderTextsMargin = new Thickness(-105, -25, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// Prepares the DPI mode: slider style first, then the playback radios, then the stored
        /// values. A repeat option not in the table falls back to Toggle and is written back into
        /// MacroItem. A DPI outside the target's range is replaced with the default. Example: a
        /// Drake2 target with 16000 stored exceeds 7200, so the default DPI is used.
        /// </summary>
        private void UpdateDPIView()
        {
            InitlizeDpiSliderStyle();

            if (PlaybackOptionTable.Count == 0)
                InitlizeMenus();

            var repeatOption = MacroItem.RepeatOptions;
            if (!PlaybackOptionTable.ContainsKey(repeatOption))
                repeatOption = AccessoryRepeatOptions.Toggle;

            //Playback Options
            OnPlaybackOptionCommand(repeatOption.ToString());

            if (MacroItem.DPIValue < _minDpiValue || MacroItem.DPIValue > _maxDpiValue)
                MacroItem.DPIValue = AccessoryMacroConsts.DefaultDpiValue;

            DpiSlider.MenuData = MacroItem.DPIValue.ToString();
        }

        /// <summary>
        /// Parses the option name, throwing on an unknown one, checks only the matching radio item,
        /// unchecks the others and stores the option in the macro.
        /// </summary>
        private void OnPlaybackOptionCommand(string str)
        {
            AccessoryRepeatOptions item = (AccessoryRepeatOptions)Enum.Parse(typeof(AccessoryRepeatOptions), str);

            foreach (KeyValuePair<AccessoryRepeatOptions, IMenuItem> kvp in PlaybackOptionTable)
            {
                if (kvp.Key == item)
                {
                    kvp.Value.MenuChecked = true;
                }
                else
                {
                    kvp.Value.MenuChecked = false;
                }
            }

            MacroItem.RepeatOptions = item;
        }

        /// <summary>
        /// Copies the slider value into the macro; MenuData must hold integer text or Int32.Parse
        /// throws.
        /// </summary>
        public void OnDPISliderValueChanged(DPISettingSliderMenuItem obj)
        {
            MacroItem.DPIValue = Int32.Parse(obj.MenuData);
        }
        #endregion
        #region Launcher
        public string ApplicationLabelContent
        {
            get { return Resources.Accessory_MacroCreator_Text_Application; }
        }

        public string BrowserTextBoxText
        {
            get { return Resources.Accessory_MacroCreator_Text_Browse; }
        }

        private DelegateCommand<string> _browserButtonCommand;

        public DelegateCommand<string> BrowserButtonCommand
        {
            get
            {
                if (_browserButtonCommand == null)
                {
                    _browserButtonCommand = new DelegateCommand<string>(ExecuteBrowserButtonCommand);
                }

                return _browserButtonCommand;
            }
        }

        /// <summary>
        /// Lets the user pick a launch target. Only the default extension is set, so any file can
        /// be chosen. Paths containing "Windows\SystemApps" or "WindowsApps" (case-sensitive) are
        /// replaced by an empty path with a warning, which IsMacroTypeEmpty then treats as blank.
        /// Cancelling the dialog leaves the stored path unchanged.
        /// </summary>
        private void ExecuteBrowserButtonCommand(string data)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.DefaultExt = ".exe";

            bool? result = openFileDialog.ShowDialog();

            if (result == true)
            {
                var path = openFileDialog.FileName;
                if (path.Contains(@"Windows\SystemApps")
                    || path.Contains(@"WindowsApps"))
                {
                    path = string.Empty;
                    WarningMessageLabelContent = Resources.Accessory_MacroCreator_Text_LauncherCannotSelectUWP;
                }
                MacroItem.ApplicationPath = path;
            }
        }
        #endregion

        #region Media Key
        private DelegateCommand<string> _mediaCheckCommand;
        private DelegateCommand<string> _browserKeyCheckCommand;
        /// <summary>
        /// Group name shared by the media buttons.
        /// </summary>
        private string _mediaKeysGroupNAme = new Guid().ToString();

        public DelegateCommand<string> MediaCheckCommand
        {
            get
            {
                return _mediaCheckCommand ?? (_mediaCheckCommand = new DelegateCommand<string>(OnMediaCheckCommand));
            }
        }

        private ObservableCollection<IMenuItem> _mediaButtonCollection;

        /// <summary>
        /// Builds the six media buttons on first read, in the order previous, play/pause, next,
        /// mute, volume up, volume down, and reuses them afterwards.
        /// </summary>
        public ObservableCollection<IMenuItem> MediaButtonCollection
        {
            get
            {
                if (_mediaButtonCollection == null)
                {
                    _mediaButtonCollection = new ObservableCollection<IMenuItem>();
                    _mediaButtonCollection.Add(GetMediaButton(
                        AccessoryConsumerDefineTable.PRE_TRACK,
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_previous.png",
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_previous_selected.png"));
                    _mediaButtonCollection.Add(GetMediaButton(
                        AccessoryConsumerDefineTable.PLAY_PAUSE,
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_play.png",
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_play_selected.png"));
                    _mediaButtonCollection.Add(GetMediaButton(
                        AccessoryConsumerDefineTable.NEXT_TRACK,
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_next.png",
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_next_selected.png"));
                    _mediaButtonCollection.Add(GetMediaButton(
                        AccessoryConsumerDefineTable.MUTE,
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_mute.png",
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_mute_selected.png"));
                    _mediaButtonCollection.Add(GetMediaButton(
                        AccessoryConsumerDefineTable.VOL_INCREASE,
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_increase.png",
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_increase_selected.png"));
                    _mediaButtonCollection.Add(GetMediaButton(
                        AccessoryConsumerDefineTable.VOL_DECREASE,
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_decrease.png",
                        "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_decrease_selected.png"));
                }

                return _mediaButtonCollection;
            }
        }

        /// <summary>
        /// Name and data both hold the enum name: UpdateMediaView matches on the name and
        /// OnMediaCheckCommand parses the data. BadgeImage takes the normal image and MenuImage the
        /// selected one.
        /// </summary>
        private IMenuItem GetMediaButton(AccessoryConsumerDefineTable type, string normalImgPath, string selectImgPath)
        {
            return new MenuItem()
            {
                MenuGroupName = _mediaKeysGroupNAme,
                MenuCommand = MediaCheckCommand,
                MenuData = type.ToString(),
                MenuName = type.ToString(),
                BadgeImage = normalImgPath,
                MenuImage = selectImgPath,
                MenuChecked = false,
                MenuStyle = Application.Current.Resources["MediaKeyButtonStyle"] as Style
            };
        }

        /// <summary>
        /// Checks only the button matching the stored media key; with no match, all buttons stay
        /// unchecked.
        /// </summary>
        private void UpdateMediaView()
        {
            foreach (var item in MediaButtonCollection)
            {
                if (item.MenuName == MacroItem.MediaKey.ToString())
                {
                    item.MenuChecked = true;
                }
                else
                {
                    item.MenuChecked = false;
                }
            }
        }

        /// <summary>
        /// Parses the button's enum name into the macro; an unknown name makes Enum.Parse throw.
        /// </summary>
        private void OnMediaCheckCommand(string str)
        {
            MacroItem.MediaKey = (AccessoryConsumerDefineTable)Enum.Parse(typeof(AccessoryConsumerDefineTable), str);
        }
        #endregion

        #region Mouse Action
        private IMenuItem _mouseActionComboBox;
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        /// <summary>
        /// Maps combo index to mouse action; the order must match the items in MouseActionComboBox.
        /// </summary>
        private Dictionary<int, AccessoryMouseDefineTable> MouseActionDictionary = new Dictionary<int, AccessoryMouseDefineTable>() {
            { 0, AccessoryMouseDefineTable.MouseLeftButton},
            { 1, AccessoryMouseDefineTable.MouseRightButton},
            { 2, AccessoryMouseDefineTable.MouseMiddleButton},
            { 3, AccessoryMouseDefineTable.MouseM2Button},
            { 4, AccessoryMouseDefineTable.MouseM1Button}
        };

        /// <summary>
        /// Built on first read with index 0 selected; each item's MenuData is the action's enum
        /// name.
        /// </summary>
        public IMenuItem MouseActionComboBox
        {
            get
            {
                if (_mouseActionComboBox == null)
                {
                    _mouseActionComboBox = new ComboBoxMenuItem()
                    {
                        MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle2"] as Style,
                        MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                        MenuSelectedIndex = 0,
                        MenuItemsSource = new ObservableCollection<IMenuItem>() {
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_Mouse_LeftMouseButton, MenuData = AccessoryMouseDefineTable.MouseLeftButton.ToString()},
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_Mouse_RightMouseButton, MenuData = AccessoryMouseDefineTable.MouseRightButton.ToString()},
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_Mouse_MiddleMouseButton, MenuData = AccessoryMouseDefineTable.MouseMiddleButton.ToString()},
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_Mouse_Forward, MenuData = AccessoryMouseDefineTable.MouseM2Button.ToString()},
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_Mouse_Backward, MenuData = AccessoryMouseDefineTable.MouseM1Button.ToString()},
                        }
                    };
                }
                return _mouseActionComboBox;
            }
            set
            {
                SetProperty(ref _mouseActionComboBox, value);
            }
        }

        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            get
            {
                return _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(MouseActionSelectedChange));
            }
        }

        /// <summary>
        /// Parses the selected item's data; a failed parse stores the enum's default value.
        /// </summary>
        private void MouseActionSelectedChange(ComboBoxMenuItem obj)
        {
            Enum.TryParse<AccessoryMouseDefineTable>(obj.MenuSelectedItem.MenuData, out var selectItem);
            MacroItem.MouseAction = selectItem;
        }

        /// <summary>
        /// Resets an action outside the five listed to the left button, then selects the matching
        /// index. Example: MouseM2Button selects index 3.
        /// </summary>
        private void UpdateMouseView()
        {
            if (!MouseActionDictionary.ContainsValue(MacroItem.MouseAction))
            {
                MacroItem.MouseAction = AccessoryMouseDefineTable.MouseLeftButton;
            }

            (MouseActionComboBox as ComboBoxMenuItem).MenuSelectedIndex = MouseActionDictionary.Where(x => x.Value == MacroItem.MouseAction).FirstOrDefault().Key;
        }

        #endregion

        #region MultiKey
        /// <summary>
        /// Value of _insertIndex meaning recording appends to the end instead of inserting.
        /// </summary>
        private const int InsertDefaultValue = -1;

        private DelegateCommand<string> _multiKeyRecordButtonCommand;
        private DelegateCommand<object> _multiKeyDeleteButtonCommand;
        private DelegateCommand<object> _recordKeyMouseEnterCommand;
        private DelegateCommand<object> _recordKeyMouseLeaveCommand;
        private DelegateCommand<object> _recordKeyMouseDownCommand;
        private DelegateCommand<object> _stopRecordingButtonCommand;
        private DelegateCommand<object> _clearAllButtonCommand;
        private DelegateCommand<object> _recordOptionsGoCommand;
        private DelegateCommand<object> _closeButtonCommand;
        private DelegateCommand<object> _recordButtonCommand;
        private DelegateCommand<object> _insertKeyMouseEnterCommand;
        private DelegateCommand<object> _insertKeyMouseLeaveCommand;
        private DelegateCommand<object> _cleanAllButtonMouseEnterCommand;
        private DelegateCommand<object> _cleanAllButtonMouseLeaveCommand;
        private DelegateCommand<object> _stopRecordingButtonMouseEnterCommand;
        private DelegateCommand<object> _stopRecordingButtonMouseLeaveCommand;
        private DelegateCommand<string> _tipCloseCommand;
        private DelegateCommand<string> _recordOptionsTipCloseCommand;
        private DelegateCommand<string> _toolTipClickCommand;
        private DelegateCommand<string> _recordOptionToolTipCommand;
        private DelegateCommand<ComboBoxMenuItem> _repeatOptionsComboBoxSelectedChangeCommand;
        private bool _optionGridVisibility;
        private bool _recordGridVisibility;
        private bool _recodingImageVisibility;
        private bool _stopRecordingButtonVisibility;
        private bool _recordKeyHintLabelVisibility;
        private bool _modifyKeyHintLabelVisibility;
        private bool _clearAllButtonVisibility = true;
        private bool _numberOfLoopVisibility = true;
        private bool _repeatOptionsVisibility;
        private bool _repeatTimesVisibility;
        /// <summary>
        /// Set while the pointer is over Save, Cancel, Clear All, Stop Recording or a recorded
        /// entry, so clicks there are not recorded as mouse entries.
        /// </summary>
        protected bool _disabledMouseRecording;
        private int _fixedDelayInput;
        private string _recordKeyHintLabelContent = Resources.Accessory_MacroCreator_Text_SelectABlockToEdit;
        private string _modifyKeyHintLabelContent = Resources.Accessory_MacroCreator_Text_Modify_Key_Hint;
        /// <summary>
        /// Public field behind IsScrolling.
        /// </summary>
        public bool _isScrolling;
        /// <summary>
        /// Position in MultiKey where entries recorded in insert mode start; set by
        /// ExecuteRecordOptionsGoCommand and reset by Stop Recording and Clear All.
        /// </summary>
        private int _insertIndex = InsertDefaultValue;
        /// <summary>
        /// Number of entries inserted since the insert position was chosen; the next entry goes to
        /// _insertIndex + _insertCount.
        /// </summary>
        private int _insertCount;
        /// <summary>
        /// Cap on non-delay entries in a multi-key sequence, enforced in UpdateMultiKey.
        /// </summary>
        private const int _maxRecordCount = 100;
        /// <summary>
        /// From the "SupportMouseEventRecord" parameter; only then does recording install the mouse
        /// hook and mouse handlers.
        /// </summary>
        private bool _isSupportMouseEventRecord;

        /// <summary>
        /// Virtual key codes pressed and not yet released during recording; a repeated down for a
        /// held key is ignored and an up without a recorded down is dropped. Both are replaced at
        /// each recording start.
        /// </summary>
        private HashSet<int> _keydownTable = new HashSet<int>();
        private HashSet<int> _keyupTable = new HashSet<int>();
        public MultiKeyEventArgs.DelayOptions _delayOption;

        /// <summary>
        /// For the listed virtual key codes, while NumLock is toggled on, recorded entries store
        /// the mapped value as scan code instead of the hook's; key-up entries then take the mapped
        /// value without the 128 offset.
        /// </summary>
        private readonly Dictionary<int, uint> _keyboardKeyCodeDictionary = new Dictionary<int, uint>() {
            { 0x60, 11 },
            { 0x61, 2 },
            { 0x62, 3 },
            { 0x63, 4 },
            { 0x64, 5 },
            { 0x65, 6 },
            { 0x66, 7 },
            { 0x67, 8 },
            { 0x68, 9 },
            { 0x69, 10 },
            { 0x6E, 52 }
        };



        /// <summary>
        /// Mouse entries take their VirtualKeyCode from this table, looked up by the hook's button.
        /// </summary>
        private readonly Dictionary<WinForms.MouseButtons, int> _mouseKeyCodesDictionary = new Dictionary<WinForms.MouseButtons, int>() {
            { WinForms.MouseButtons.Left,    1 },
            { WinForms.MouseButtons.Right,   2 },
            { WinForms.MouseButtons.Middle,  4 },
            { WinForms.MouseButtons.XButton1,5 },
            { WinForms.MouseButtons.XButton2,6 }
        };

        /// <summary>
        /// Last entry hovered for insertion; IsScrolling hides its record button and options.
        /// </summary>
        private AccessoryMacroKey _currentKey = null;
        /// <summary>
        /// Reset at each recording start; UpdateMultiKey feeds it each keyboard entry and stops
        /// recording when it reports a match.
        /// </summary>
        private MacroKeysSpecialChecker _specialKeyChecker = new MacroKeysSpecialChecker();
        /// <summary>
        /// Plain field set without change notification; when scrolling starts, the hovered entry's
        /// record popups are hidden.
        /// </summary>
        public bool IsScrolling
        {
            get { return _isScrolling; }
            set 
            {
                _isScrolling = value;
                if (_isScrolling && _currentKey != null)
                {
                    _currentKey.RecordOptionsVisibility = false;
                    _currentKey.RecordVisibility = false;
                }
            }
        }

        /// <summary>
        /// Maps the repeat combo index to an option; the order matches the items of
        /// RepeatOptionsComboBox.
        /// </summary>
        private readonly Dictionary<int, AccessoryRepeatOptions> RepeatOptionTable = new Dictionary<int, AccessoryRepeatOptions>()
        {
            {0, AccessoryRepeatOptions.NoRepeat },
            {1, AccessoryRepeatOptions.RepeatXtime },
            {2, AccessoryRepeatOptions.WhilePressed },
            {3, AccessoryRepeatOptions.Toggle },
        };
        private IMenuItem _repeatOptionsComboBox;
        /// <summary>
        /// Same mapping as RepeatOptionTable, used by UpdateMultiKeyView for the reverse lookup
        /// from option to index.
        /// </summary>
        private Dictionary<int, AccessoryRepeatOptions> RepeatOptionDictionary = new Dictionary<int, AccessoryRepeatOptions>()
        {
            {0, AccessoryRepeatOptions.NoRepeat },
            {1, AccessoryRepeatOptions.RepeatXtime },
            {2, AccessoryRepeatOptions.WhilePressed },
            {3, AccessoryRepeatOptions.Toggle },
        };
        private PopupMenuItem _infoPopup;
        /// <summary>
        /// Tip identifiers passed as MenuData, which ToolTipButtonClick compares to choose the text
        /// and position.
        /// </summary>
        private const string KeyCombinationTip = "KeyCombinationTip";
        private const string MacroNameTip = "MacroNameTip";
        private const string RecordOptionsTip = "RecordOptionsTip";
        private MenuItem _recordOptionsPopup;

        public PopupMenuItem InfoPopup
        {
            get
            {
                return _infoPopup;
            }
            set
            {
                SetProperty(ref _infoPopup, value);
            }
        }
        public MenuItem RecordOptionsPopup
        {
            get
            {
                return _recordOptionsPopup;
            }
            set
            {
                SetProperty(ref _recordOptionsPopup, value);
            }
        }
        /// <summary>
        /// Hidden popup whose close button runs TipCloseCommand.
        /// </summary>
        public PopupMenuItem GetDefaultInfoPopup()
        {
            return new PopupMenuItem()
            {
                MenuName = Resources.Accessory_MacroCreator_Text_KeyCombination_Hint,
                MenuVisibility = false,
                MenuCommand = TipCloseCommand,
                MenuData = KeyCombinationTip,
            };
        }
        public MenuItem GetDefaultRecordOptionsInfoPopup()
        {
            return new MenuItem()
            {
                MenuName = Resources.Accessory_MacroCreator_Text_RecordOptions_Hint,
                MenuVisibility = false,
                MenuCommand = RecordOptionsTipCloseCommand,
                MenuData = RecordOptionsTip,
            };
        }

        /// <summary>
        /// InfoPopup must already exist; the record-options popup is closed as well when present.
        /// </summary>
        private void TipCloseButtonClick(object obj)
        {
            InfoPopup.MenuVisibility = false;
            if(RecordOptionsPopup != null)
            {
                RecordOptionsPopup.MenuVisibility = false;
            }
        }

        private void RecordOptionsTipCloseButtonClick(object obj)
        {
            RecordOptionsPopup.MenuVisibility = false;
        }

        /// <summary>
        /// Creates the popup on first use, then sets text and offset by tip id; an unknown id keeps
        /// the previous text. The KeyCombinationTip id shows the number-of-loops hint, and
        /// MacroNameTip the input-sequence hint.
        /// </summary>
        private void ToolTipButtonClick(object obj)
        {
            var toolTipId = (string)obj;
            if (InfoPopup == null)
            {
                InfoPopup = GetDefaultInfoPopup();
            }

            if (toolTipId == KeyCombinationTip)
            {
                InfoPopup.MenuName = Resources.Accessory_MacroCreator_Text_NumberOfLoops_Hint;
                InfoPopup.HorizontalOffset = 36;
                InfoPopup.VerticalOffset = 68;
            }

            if (toolTipId == MacroNameTip)
            {
                InfoPopup.MenuName = Resources.Accessory_MacroCreator_Text_InputSequence_Hint;
                InfoPopup.HorizontalOffset = 327;
                InfoPopup.VerticalOffset = -50;
            }
            if (!InfoPopup.MenuVisibility)
            {
                InfoPopup.MenuVisibility = true;
            }
        }
        /// <summary>
        /// Creates the record-options popup on first use and shows it.
        /// </summary>
        private void RecordOptionToolTipButtonClick(object obj)
        {
            if(RecordOptionsPopup == null)
            {
                RecordOptionsPopup = GetDefaultRecordOptionsInfoPopup();
            }
            if (!RecordOptionsPopup.MenuVisibility)
            {
                RecordOptionsPopup.MenuVisibility = true;
            }
        }

        /// <summary>
        /// Stores the option for the selected index, which must be 0 to 3 or the table lookup
        /// throws; the repeat-times box shows only for RepeatXtime.
        /// </summary>
        private void RepeatOptionsComboBoxSelectedChange(ComboBoxMenuItem obj)
        {
            this.MacroItem.RepeatOptions = RepeatOptionTable[obj.MenuSelectedIndex];
            if (MacroItem.RepeatOptions == AccessoryRepeatOptions.RepeatXtime)
            {
                RepeatTimesVisibility = true;
            }
            else
            {
                RepeatTimesVisibility = false;
            }
        }

        /// <summary>
        /// Each read returns a new item bound to the tooltip command with the KeyCombinationTip id.
        /// </summary>
        public MenuItem MultiKeyInfoTipButton
        {
            get
            {
                return new MenuItem()
                {
                    MenuCommand = ToolTipClickCommand,
                    MenuData = KeyCombinationTip
                };
            }
        }

        public MenuItem MultiKeyRecordOptionsInfoTipButton
        {
            get
            {
                return new MenuItem()
                {
                    MenuCommand = RecordOptionToolTipCommand,
                    MenuData = RecordOptionsTip
                };
            }
        }

        public MenuItem MacroNameInfoTipButton
        {
            get
            {
                return new MenuItem()
                {
                    MenuCommand = ToolTipClickCommand,
                    MenuData = MacroNameTip
                };
            }
        }

        public string KeyCombinationLabelContent
        {
            get { return Resources.Accessory_MacroCreator_Text_KeyCombination; }
        }
        public string KeyCombinationTextboxHint
        {
            get { return Resources.Accessory_MacroCreator_Text_KeyCombination_Hint; }
        }
        public string ClearTextBoxText
        {
            get { return Resources.Accessory_MacroCreator_Text_Clear; }
        }
        public string NumOfLoops
        {
            get { return Resources.Accessory_MacroCreator_Text_NumberOfLoops; }
        }
        public string Repeat
        {
            get { return Resources.Accessory_MacroCreator_Text_Repeat_Times_1; }
        }
        public string Times
        {
            get { return Resources.Accessory_MacroCreator_Text_Repeat_Times_2; }
        }
        public string InputSequence
        {
            get { return Resources.Accessory_MacroCreator_Text_InputSequence; }
        }
        public string RecordedDelay
        {
            get { return Resources.Accessory_MacroCreator_Text_RecordDelay; }
        }
        public string FixedDelay
        {
            get { return Resources.Accessory_MacroCreator_Text_FixedDelay; }
        }
        public string DelayUnit
        {
            get { return Resources.Accessory_MacroCreator_Text_DelayUnit; }
        }
        public string NoDelay
        {
            get { return Resources.Accessory_MacroCreator_Text_NoDelay; }
        }
        public string RecordButtonText
        {
            get { return Resources.Accessory_MacroCreator_Text_Record; }
        }
        public string StopRecordingButtonContent
        {
            get { return Resources.Accessory_MacroCreator_Text_StopRecording; }
        }
        public string ClearAllButtonContent
        {
            get { return Resources.Accessory_MacroCreator_Text_ClearAll; }
        }
        public string RecordOptionsGo
        {
            get { return Resources.Text_GO; }
        }

        public string RecordKeyHintLabelContent
        {
            get { return _recordKeyHintLabelContent; }
            set
            {
                SetProperty(ref _recordKeyHintLabelContent, value);
            }
        }

        public string ModifyKeyHintLabelContent
        {
            get { return _modifyKeyHintLabelContent; }
            set
            {
                SetProperty(ref _modifyKeyHintLabelContent, value);
            }
        }
        public string RepeatOptions
        {
            get { return Resources.Accessory_MacroCreator_Text_RecordOptions; }
        }

        /// <summary>
        /// Delay in the unit DelayUnit names, used for every recorded delay when DelayOption is
        /// FixedDelay.
        /// </summary>
        public int FixedDelayInput
        {
            get
            {
                return _fixedDelayInput;
            }
            set
            {
                SetProperty(ref _fixedDelayInput, value);
            }
        }

        /// <summary>
        /// Chooses how CreateDelayMacroKey fills delay entries: measured gap, fixed input, or
        /// neither.
        /// </summary>
        public MultiKeyEventArgs.DelayOptions DelayOption
        {
            get
            {
                return _delayOption;
            }
            set
            {
                SetProperty(ref _delayOption, value);
            }
        }

        /// <summary>
        /// The options grid and record grid are shown one at a time: options when the sequence is
        /// empty and no recording runs, record grid otherwise.
        /// </summary>
        public bool OptionGridVisibility
        {
            get { return _optionGridVisibility; }
            set
            {
                SetProperty(ref _optionGridVisibility, value);
            }
        }

        public bool RecordGridVisibility
        {
            get { return _recordGridVisibility; }
            set
            {
                SetProperty(ref _recordGridVisibility, value);
            }
        }

        /// <summary>
        /// Also serves as the recording-in-progress flag: entry clicks, insert hovers, deletion and
        /// the session handler read it.
        /// </summary>
        public bool RecodingImageVisibility
        {
            get { return _recodingImageVisibility; }
            set
            {
                SetProperty(ref _recodingImageVisibility, value);
            }
        }

        public bool StopRecordingButtonVisibility
        {
            get { return _stopRecordingButtonVisibility; }
            set
            {
                SetProperty(ref _stopRecordingButtonVisibility, value);
            }
        }

        public bool RecordKeyHintLabelVisibility
        {
            get { return _recordKeyHintLabelVisibility; }
            set
            {
                SetProperty(ref _recordKeyHintLabelVisibility, value);
            }
        }

        public bool ModifyKeyHintLabelVisibility
        {
            get { return _modifyKeyHintLabelVisibility; }
            set
            {
                SetProperty(ref _modifyKeyHintLabelVisibility, value);
            }
        }

        public bool ClearAllButtonVisibility
        {
            get { return _clearAllButtonVisibility; }
            set
            {
                SetProperty(ref _clearAllButtonVisibility, value);
            }
        }
        public bool NumberOfLoopVisibility
        {
            get { return _numberOfLoopVisibility; }
            set
            {
                SetProperty(ref _numberOfLoopVisibility, value);
            }
        }

        public bool RepeatOptionsVisibility
        {
            get { return _repeatOptionsVisibility; }
            set
            {
                SetProperty(ref _repeatOptionsVisibility, value);
            }
        }
        public bool RepeatTimesVisibility
        {
            get { return _repeatTimesVisibility; }
            set
            {
                SetProperty(ref _repeatTimesVisibility, value);
            }
        }

        /// <summary>
        /// Built on first read with index 0 selected; item order must match RepeatOptionTable and
        /// RepeatOptionDictionary.
        /// </summary>
        public IMenuItem RepeatOptionsComboBox
        {
            get
            {
                if (_repeatOptionsComboBox == null)
                {
                    _repeatOptionsComboBox = new ComboBoxMenuItem()
                    {
                        MenuName = Resources.Accessory_MacroCreator_Text_PlayOptions,
                        MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                        MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                        MenuSelectionChangedCommand = RepeatOptionsComboBoxSelectedChangeCommand,
                        MenuSelectedIndex = 0,
                        MenuItemsSource = new ObservableCollection<IMenuItem>() {
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_PlayOptions_PlayOnce},
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_PlayOptions_PlayNTimes},
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_PlayOptions_RepeatWhilePressed},
                            new MenuItem() { MenuName = Resources.Accessory_MacroCreator_Text_PlayBackOptions_OnOffToggle},
                        }
                    };
                }
                return _repeatOptionsComboBox;
            }
            set
            {
                SetProperty(ref _repeatOptionsComboBox, value);
            }
        }

        public DelegateCommand<string> MultiKeyRecordButtonCommand
        {
            get
            {
                if (_multiKeyRecordButtonCommand == null)
                {
                    _multiKeyRecordButtonCommand = new DelegateCommand<string>(ExecuteMultiKeyRecordButtonCommand);
                }

                return _multiKeyRecordButtonCommand;
            }
        }

        public DelegateCommand<object> MultiKeyDeleteButtonCommand
        {
            get
            {
                if (_multiKeyDeleteButtonCommand == null)
                {
                    _multiKeyDeleteButtonCommand = new DelegateCommand<object>(ExecuteMultiKeyDeleteButtonCommand);
                }

                return _multiKeyDeleteButtonCommand;
            }
        }

        public DelegateCommand<object> RecordKeyMouseEnterCommand
        {
            get
            {
                if (_recordKeyMouseEnterCommand == null)
                {
                    _recordKeyMouseEnterCommand = new DelegateCommand<object>(ExecuteRecordKeyMouseEnterCommand);
                }

                return _recordKeyMouseEnterCommand;
            }
        }

        public DelegateCommand<object> RecordKeyMouseLeaveCommand
        {
            get
            {
                if (_recordKeyMouseLeaveCommand == null)
                {
                    _recordKeyMouseLeaveCommand = new DelegateCommand<object>(ExecuteRecordKeyMouseLeaveCommand);
                }

                return _recordKeyMouseLeaveCommand;
            }
        }


        public DelegateCommand<object> RecordKeyMouseDownCommand
        {
            get
            {
                if (_recordKeyMouseDownCommand == null)
                {
                    _recordKeyMouseDownCommand = new DelegateCommand<object>(ExecuteRecordKeyMouseDownCommand);
                }

                return _recordKeyMouseDownCommand;
            }
        }

        public DelegateCommand<object> StopRecordingButtonCommand
        {
            get
            {
                if (_stopRecordingButtonCommand == null)
                {
                    _stopRecordingButtonCommand = new DelegateCommand<object>(ExecuteStopRecordingButtonCommand);
                }

                return _stopRecordingButtonCommand;
            }
        }

        public DelegateCommand<object> ClearAllButtonCommand
        {
            get
            {
                if (_clearAllButtonCommand == null)
                {
                    _clearAllButtonCommand = new DelegateCommand<object>(ExecuteClearAllButtonCommandCommand);
                }

                return _clearAllButtonCommand;
            }
        }

        public DelegateCommand<object> RecordOptionsGoCommand
        {
            get
            {
                if (_recordOptionsGoCommand == null)
                {
                    _recordOptionsGoCommand = new DelegateCommand<object>(ExecuteRecordOptionsGoCommand);
                }

                return _recordOptionsGoCommand;
            }
        }

        public DelegateCommand<object> CloseButtonCommand
        {
            get
            {
                if (_closeButtonCommand == null)
                {
                    _closeButtonCommand = new DelegateCommand<object>(ExecuteCloseButtonCommand);
                }

                return _closeButtonCommand;
            }
        }

        public DelegateCommand<object> RecordButtonCommand
        {
            get
            {
                if (_recordButtonCommand == null)
                {
                    _recordButtonCommand = new DelegateCommand<object>(ExecuteRecordButtonCommand);
                }

                return _recordButtonCommand;
            }
        }

        public DelegateCommand<object> InsertKeyMouseEnterCommand
        {
            get
            {
                if (_insertKeyMouseEnterCommand == null)
                {
                    _insertKeyMouseEnterCommand = new DelegateCommand<object>(ExecuteInsertKeyMouseEnterCommand);
                }

                return _insertKeyMouseEnterCommand;
            }
        }

        public DelegateCommand<object> InsertKeyMouseLeaveCommand
        {
            get
            {
                if (_insertKeyMouseLeaveCommand == null)
                {
                    _insertKeyMouseLeaveCommand = new DelegateCommand<object>(ExecuteInsertKeyMouseLeaveCommand);
                }

                return _insertKeyMouseLeaveCommand;
            }
        }

        public DelegateCommand<object> CleanAllButtonMouseEnterCommand
        {
            get
            {
                if (_cleanAllButtonMouseEnterCommand == null)
                {
                    _cleanAllButtonMouseEnterCommand = new DelegateCommand<object>(ExecuteCleanAllButtonMouseEnterCommand);
                }

                return _cleanAllButtonMouseEnterCommand;
            }
        }

        public DelegateCommand<object> CleanAllButtonMouseLeaveCommand
        {
            get
            {
                if (_cleanAllButtonMouseLeaveCommand == null)
                {
                    _cleanAllButtonMouseLeaveCommand = new DelegateCommand<object>(ExecuteCleanAllButtonMouseLeaveCommand);
                }

                return _cleanAllButtonMouseLeaveCommand;
            }
        }

        public DelegateCommand<object> StopRecordingButtonMouseEnterCommand
        {
            get
            {
                if (_stopRecordingButtonMouseEnterCommand == null)
                {
                    _stopRecordingButtonMouseEnterCommand = new DelegateCommand<object>(ExecuteStopRecordingButtonMouseEnterCommand);
                }

                return _stopRecordingButtonMouseEnterCommand;
            }
        }

        public DelegateCommand<object> StopRecordingButtonMouseLeaveCommand
        {
            get
            {
                if (_stopRecordingButtonMouseLeaveCommand == null)
                {
                    _stopRecordingButtonMouseLeaveCommand = new DelegateCommand<object>(ExecuteStopRecordingButtonMouseLeaveCommand);
                }

                return _stopRecordingButtonMouseLeaveCommand;
            }
        }


        public DelegateCommand<string> TipCloseCommand
        {
            get
            {
                if (_tipCloseCommand == null)
                {
                    _tipCloseCommand = new DelegateCommand<string>(TipCloseButtonClick);
                }

                return _tipCloseCommand;
            }
        }
        public DelegateCommand<string> RecordOptionsTipCloseCommand
        {
            get
            {
                if (_recordOptionsTipCloseCommand == null)
                {
                    _recordOptionsTipCloseCommand = new DelegateCommand<string>(RecordOptionsTipCloseButtonClick);
                }

                return _recordOptionsTipCloseCommand;
            }
        }

        public DelegateCommand<string> ToolTipClickCommand
        {
            get
            {
                if (_toolTipClickCommand == null)
                {
                    _toolTipClickCommand = new DelegateCommand<string>(ToolTipButtonClick);
                }

                return _toolTipClickCommand;
            }
        }

        public DelegateCommand<string> RecordOptionToolTipCommand
        {
            get
            {
                if (_recordOptionToolTipCommand == null)
                {
                    _recordOptionToolTipCommand = new DelegateCommand<string>(RecordOptionToolTipButtonClick);
                }

                return _recordOptionToolTipCommand;
            }
        }


        public DelegateCommand<ComboBoxMenuItem> RepeatOptionsComboBoxSelectedChangeCommand
        {
            get
            {
                if (_repeatOptionsComboBoxSelectedChangeCommand == null)
                {
                    _repeatOptionsComboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(RepeatOptionsComboBoxSelectedChange);
                }

                return _repeatOptionsComboBoxSelectedChangeCommand;
            }
        }

        /// <summary>
        /// Starts recording: shows the record grid and indicators, clears the held-key tables,
        /// registers the key handlers and, if supported, the mouse hook and handlers, and resets
        /// the special-key checker. It leaves _insertIndex untouched, so a start from
        /// ExecuteRecordOptionsGoCommand keeps inserting at the chosen place.
        /// </summary>
        private void ExecuteMultiKeyRecordButtonCommand(string data = null)
        {
            OptionGridVisibility = false;
            RecordGridVisibility = true;
            RecodingImageVisibility = true;
            StopRecordingButtonVisibility = true;

            _keydownTable = new HashSet<int>();
            _keyupTable = new HashSet<int>();

            OmenHwndSourceHook.Instance.RegisterKeyDownEvent(OnAccessoryKeyboardMultiKeyDown);
            OmenHwndSourceHook.Instance.RegisterKeyUpEvent(OnAccessoryKeyboardMultiKeyUp);

            _disabledMouseRecording = false;
            if (_isSupportMouseEventRecord)
            {
                OmenHwndSourceHook.Instance.InitMouseHook();
                OmenHwndSourceHook.Instance.RegisterMouseUpEvent(OnAccessoryMouseMultiKeyUp);
                OmenHwndSourceHook.Instance.RegisterMouseDownEvent(OnAccessoryMouseMultiKeyDown);
            }

            _specialKeyChecker.ResetMatchCases();
        }

        /// <summary>
        /// Deletes an entry together with its partner and the delay entries just before each. A
        /// KeyDown's partner is the first later entry with the same VirtualKeyCode, whatever its
        /// type; a KeyUp's is the first earlier one; mouse entries match on InputButton. Example:
        /// in Down A, Delay, Down B, Delay, Up B, Delay, Up A, deleting Down B removes indexes 4,
        /// 3, 2, 1, leaving Down A, Delay, Up A.
        /// </summary>
        private void ExecuteMultiKeyDeleteButtonCommand(object data)
        {
            AccessoryMacroKey key = data as AccessoryMacroKey;

            List<int> keysToRemove = new List<int>();
            int currentKeyIndex = MacroItem.MultiKey.IndexOf(key);
            keysToRemove.Add(currentKeyIndex);

            List<int> adjacentDelayKeys = new List<int>();
            adjacentDelayKeys.Add(currentKeyIndex - 1);

            if (key.MacroKeyType == AccessoryMacroKeyType.KeyDown)
            {
                for (int i = currentKeyIndex + 1; i < MacroItem.MultiKey.Count; i++)
                {
                    if (MacroItem.MultiKey[i].VirtualKeyCode == key.VirtualKeyCode)
                    {
                        keysToRemove.Add(i);
                        adjacentDelayKeys.Add(i - 1);
                        break;
                    }
                }
            } else if (key.MacroKeyType == AccessoryMacroKeyType.KeyUp)
            {
                for (int i = currentKeyIndex - 1; i >= 0; i--)
                {
                    if (MacroItem.MultiKey[i].VirtualKeyCode == key.VirtualKeyCode)
                    {
                        keysToRemove.Add(i);
                        adjacentDelayKeys.Add(i - 1);
                        break;
                    }
                }
            } 

            if (key.MacroKeyType == AccessoryMacroKeyType.MouseDown)
            {
                for (int i = currentKeyIndex + 1; i < MacroItem.MultiKey.Count; i++)
                {
                    if (MacroItem.MultiKey[i].InputButton == key.InputButton)
                    {
                        keysToRemove.Add(i);
                        adjacentDelayKeys.Add(i - 1);
                        break;
                    }
                }
            }else if (key.MacroKeyType == AccessoryMacroKeyType.MouseUp)
            {
                for (int i = currentKeyIndex - 1; i >= 0; i--)
                {
                    if (MacroItem.MultiKey[i].InputButton == key.InputButton)
                    {
                        keysToRemove.Add(i);
                        adjacentDelayKeys.Add(i - 1);
                        break;
                    }
                }
            } 

            // When the first entry goes, the delay at index 1 is removed too.
            if(keysToRemove.Contains(0) && !adjacentDelayKeys.Contains(1))
            {
                adjacentDelayKeys.Add(1);
            }

            foreach(int index in adjacentDelayKeys)
            {
                if(index >= 0 && index < MacroItem.MultiKey.Count)
                {
                    if(MacroItem.MultiKey[index].MacroKeyType == AccessoryMacroKeyType.DelayTime && !keysToRemove.Contains(index))
                    {
                        keysToRemove.Add(index);
                    }
                }
            }

            // reverse sort
            keysToRemove.Sort();
            // Indexes are removed from highest to lowest so each removal leaves the lower indexes
            // valid.
            keysToRemove.Reverse();

            foreach (int index in keysToRemove)
            {
                    MacroItem.MultiKey.RemoveAt(index);
            }

            // Removals can leave delays side by side, which are folded into one.
            MergeAdjacentDelay();

            // A single remaining entry is cleared; the options grid returns only when no recording
            // runs.
            if (MacroItem.MultiKey.Count == 1)
            {
                MacroItem.MultiKey.Clear();

                if (!RecodingImageVisibility)
                {
                    OptionGridVisibility = true;
                    RecordGridVisibility = false;
                }
            }
        }

        /// <summary>
        /// Highlights an entry and its partner with hover images, white text and delete buttons,
        /// using the same partner search as deletion. It does nothing while the entry's record
        /// popups show, and disables mouse recording so clicks on entries are not recorded.
        /// </summary>
        private void ExecuteRecordKeyMouseEnterCommand(object data)
        {
            AccessoryMacroKey key = data as AccessoryMacroKey;

            if (key.RecordVisibility || key.RecordOptionsVisibility)
            {
                return;
            }
            
            _disabledMouseRecording = true;

            int currentKeyIndex = MacroItem.MultiKey.IndexOf(key);
            key.ForegroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
            key.DeleteButtonVisibility = true;

            if (key.MacroKeyType == AccessoryMacroKeyType.KeyDown)
            {
                key.ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow-hover.png";
                key.IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps_hover.png";
                for (int i = currentKeyIndex + 1; i < MacroItem.MultiKey.Count; i++)
                {
                    if (MacroItem.MultiKey[i].VirtualKeyCode == key.VirtualKeyCode)
                    {
                        MacroItem.MultiKey[i].ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow-hover.png";
                        MacroItem.MultiKey[i].IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps_hover.png";
                        MacroItem.MultiKey[i].ForegroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].DeleteButtonVisibility = true;
                        break;
                    }
                }
            }
            else if (key.MacroKeyType == AccessoryMacroKeyType.KeyUp)
            {
                key.ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow-hover.png";
                key.IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps_hover.png";
                for (int i = currentKeyIndex - 1; i >= 0; i--)
                {
                    if (MacroItem.MultiKey[i].VirtualKeyCode == key.VirtualKeyCode)
                    {
                        MacroItem.MultiKey[i].ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow-hover.png";
                        MacroItem.MultiKey[i].IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps_hover.png";
                        MacroItem.MultiKey[i].ForegroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].DeleteButtonVisibility = true;
                        break;
                    }
                }
            }
         
            if (key.MacroKeyType == AccessoryMacroKeyType.MouseDown)
            {
                key.ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow-hover.png";
                key.IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse_hover.png";
                for (int i = currentKeyIndex + 1; i < MacroItem.MultiKey.Count; i++)
                {
                    if (MacroItem.MultiKey[i].InputButton == key.InputButton)
                    {
                        MacroItem.MultiKey[i].ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow-hover.png";
                        MacroItem.MultiKey[i].IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse_hover.png";
                        MacroItem.MultiKey[i].ForegroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].DeleteButtonVisibility = true;
                        break;
                    }
                }
            }else if (key.MacroKeyType == AccessoryMacroKeyType.MouseUp)
            {
                key.ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow-hover.png";
                key.IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse_hover.png";
                for (int i = currentKeyIndex - 1; i >= 0; i--)
                {
                    if (MacroItem.MultiKey[i].InputButton == key.InputButton)
                    {
                        MacroItem.MultiKey[i].ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow-hover.png";
                        MacroItem.MultiKey[i].IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse_hover.png";
                        MacroItem.MultiKey[i].ForegroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].DeleteButtonVisibility = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes hover and edit state on the entry and its partner: normal images, black text,
        /// grey background, no delete button, not editable. Mouse recording is re-enabled and the
        /// keyboard edit handler removed, so an edit ends when the pointer leaves the entry.
        /// </summary>
        private void ExecuteRecordKeyMouseLeaveCommand(object data)
        {
            AccessoryMacroKey key = data as AccessoryMacroKey;
            int currentKeyIndex = MacroItem.MultiKey.IndexOf(key);

            key.ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush;
            key.BackgroundColor = Application.Current.Resources["WarmGreyColor"] as SolidColorBrush;
            key.DeleteButtonVisibility = false;
            key.CanBeEdited = false;

            if (key.MacroKeyType == AccessoryMacroKeyType.KeyDown)
            {
                key.ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow.png";
                key.IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png";
                for (int i = currentKeyIndex + 1; i < MacroItem.MultiKey.Count; i++)
                {
                    if (MacroItem.MultiKey[i].VirtualKeyCode == key.VirtualKeyCode)
                    {
                        MacroItem.MultiKey[i].ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow.png";
                        MacroItem.MultiKey[i].IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png";
                        MacroItem.MultiKey[i].ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].BackgroundColor = Application.Current.Resources["WarmGreyColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].DeleteButtonVisibility = false;
                        MacroItem.MultiKey[i].CanBeEdited = false;
                        break;
                    }
                }
            }
            else if (key.MacroKeyType == AccessoryMacroKeyType.KeyUp)
            {
                key.ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow.png";
                key.IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png";
                for (int i = currentKeyIndex - 1; i >= 0; i--)
                {
                    if (MacroItem.MultiKey[i].VirtualKeyCode == key.VirtualKeyCode)
                    {
                        MacroItem.MultiKey[i].ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow.png";
                        MacroItem.MultiKey[i].IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png";
                        MacroItem.MultiKey[i].ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].BackgroundColor = Application.Current.Resources["WarmGreyColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].DeleteButtonVisibility = false;
                        MacroItem.MultiKey[i].CanBeEdited = false;
                        break;
                    }
                }
            }
            if (key.MacroKeyType == AccessoryMacroKeyType.MouseDown)
            {
                key.ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow.png";
                key.IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse.png";
                for (int i = currentKeyIndex + 1; i < MacroItem.MultiKey.Count; i++)
                {
                    if (MacroItem.MultiKey[i].InputButton == key.InputButton)
                    {
                        MacroItem.MultiKey[i].ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow.png";
                        MacroItem.MultiKey[i].IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse.png";
                        MacroItem.MultiKey[i].ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].BackgroundColor = Application.Current.Resources["WarmGreyColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].DeleteButtonVisibility = false;
                        MacroItem.MultiKey[i].CanBeEdited = false;
                        break;
                    }
                }
            }else if (key.MacroKeyType == AccessoryMacroKeyType.MouseUp)
            {
                key.ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow.png";
                key.IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse.png";
                for (int i = currentKeyIndex - 1; i >= 0; i--)
                {
                    if (MacroItem.MultiKey[i].InputButton == key.InputButton)
                    {
                        MacroItem.MultiKey[i].ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow.png";
                        MacroItem.MultiKey[i].IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse.png";
                        MacroItem.MultiKey[i].ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].BackgroundColor = Application.Current.Resources["WarmGreyColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].DeleteButtonVisibility = false;
                        MacroItem.MultiKey[i].CanBeEdited = false;
                        break;
                    }
                }
            }

            _disabledMouseRecording = false;

            ModifyKeyHintLabelVisibility = false;

            OmenHwndSourceHook.Instance.UnRegisterKeyDownEvent(OnAccessoryKeyboardMultiKeyDownEdit);
        }

        /// <summary>
        /// Ignored while recording. Clears hover state first, then marks the entry and its partner
        /// editable with a white background. Keyboard entries get the keyboard edit handler and
        /// lose the mouse one; mouse entries get the mouse edit handler. The next matching press
        /// then rewrites both entries.
        /// </summary>
        private void ExecuteRecordKeyMouseDownCommand(object data)
        {
            if (RecodingImageVisibility)
            {
                return;
            }

            ExecuteRecordKeyMouseLeaveCommand(data);

            AccessoryMacroKey key = data as AccessoryMacroKey;
            key.CanBeEdited = true;
            int currentKeyIndex = MacroItem.MultiKey.IndexOf(key);

            key.BackgroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;

            if (key.MacroKeyType == AccessoryMacroKeyType.KeyDown)
            {
                for (int i = currentKeyIndex + 1; i < MacroItem.MultiKey.Count; i++)
                {
                    if (MacroItem.MultiKey[i].VirtualKeyCode == key.VirtualKeyCode)
                    {
                        MacroItem.MultiKey[i].BackgroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].CanBeEdited = true;
                        break;
                    }
                }

                OmenHwndSourceHook.Instance.RegisterKeyDownEvent(OnAccessoryKeyboardMultiKeyDownEdit);
                OmenHwndSourceHook.Instance.UnRegisterMouseDownEvent(OnAccessoryMouseMultiKeyDownEdit);
            }
            else if(key.MacroKeyType == AccessoryMacroKeyType.KeyUp)
            {
                for (int i = currentKeyIndex - 1; i >= 0; i--)
                {
                    if (MacroItem.MultiKey[i].VirtualKeyCode == key.VirtualKeyCode)
                    {
                        MacroItem.MultiKey[i].BackgroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].CanBeEdited = true;
                        break;
                    }
                }

                OmenHwndSourceHook.Instance.RegisterKeyDownEvent(OnAccessoryKeyboardMultiKeyDownEdit);
                OmenHwndSourceHook.Instance.UnRegisterMouseDownEvent(OnAccessoryMouseMultiKeyDownEdit);
            }
         
            if (key.MacroKeyType == AccessoryMacroKeyType.MouseDown)
            {
                for (int i = currentKeyIndex + 1; i < MacroItem.MultiKey.Count; i++)
                {
                    if (MacroItem.MultiKey[i].InputButton == key.InputButton)
                    {
                        MacroItem.MultiKey[i].BackgroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].CanBeEdited = true;
                        break;
                    }
                }

                OmenHwndSourceHook.Instance.RegisterMouseDownEvent(OnAccessoryMouseMultiKeyDownEdit);
            }else if (key.MacroKeyType == AccessoryMacroKeyType.MouseUp)
            {
                for (int i = currentKeyIndex - 1; i >= 0; i--)
                {
                    if (MacroItem.MultiKey[i].InputButton == key.InputButton)
                    {
                        MacroItem.MultiKey[i].BackgroundColor = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                        MacroItem.MultiKey[i].CanBeEdited = true;
                        break;
                    }
                }

                OmenHwndSourceHook.Instance.RegisterMouseDownEvent(OnAccessoryMouseMultiKeyDownEdit);
            }
            ModifyKeyHintLabelVisibility = true;
        }

        /// <summary>
        /// Ends recording and editing: unregisters all six handlers and the mouse hook, picks the
        /// grid by sequence length, hides the indicators, returns to append mode and re-enables
        /// mouse recording. Keys still held get KeyUp entries appended through PairRecordKeys.
        /// Save, Cancel, the session handler and UpdateMultiKey also call it.
        /// </summary>
        private void ExecuteStopRecordingButtonCommand(object data)
        {
            OmenHwndSourceHook.Instance.UnRegisterKeyDownEvent(OnAccessoryKeyboardMultiKeyDown);
            OmenHwndSourceHook.Instance.UnRegisterKeyUpEvent(OnAccessoryKeyboardMultiKeyUp);
            OmenHwndSourceHook.Instance.UnRegisterKeyDownEvent(OnAccessoryKeyboardMultiKeyDownEdit);
            OmenHwndSourceHook.Instance.UnRegisterMouseDownEvent(OnAccessoryMouseMultiKeyDown);
            OmenHwndSourceHook.Instance.UnRegisterMouseUpEvent(OnAccessoryMouseMultiKeyUp);
            OmenHwndSourceHook.Instance.UnRegisterMouseDownEvent(OnAccessoryMouseMultiKeyDownEdit);
            OmenHwndSourceHook.Instance.UnInitMouseHook();

            if (MacroItem.MultiKey.Count == 0)
            {
                OptionGridVisibility = true;
                RecordGridVisibility = false;
            }
            else
            {
                OptionGridVisibility = false;
                RecordGridVisibility = true;
            }

            RecodingImageVisibility = false;
            StopRecordingButtonVisibility = false;

            _insertIndex = InsertDefaultValue;
            _disabledMouseRecording = false;
            PairRecordKeys(MacroItem.MultiKey);
        }

        /// <summary>
        /// Empties the sequence but keeps a running recording going, switching to the options grid
        /// only when not recording; insertion starts over from append mode.
        /// </summary>
        private void ExecuteClearAllButtonCommandCommand(object data)
        {
            MacroItem.MultiKey.Clear();
            if (!RecodingImageVisibility)
            {
                OptionGridVisibility = true;
                RecordGridVisibility = false;
            }
            _insertIndex = InsertDefaultValue;
            _insertCount = 0;
        }

        /// <summary>
        /// Starts insert recording right after the chosen entry. Example: an entry at index 4 makes
        /// new entries go to 5, 6 and so on.
        /// </summary>
        private void ExecuteRecordOptionsGoCommand(object data)
        {
            AccessoryMacroKey key = data as AccessoryMacroKey;
            _insertIndex = MacroItem.MultiKey.IndexOf(key) + 1;
            _insertCount = 0;

            key.RecordOptionsVisibility = false;
            if (RecordOptionsPopup != null && RecordOptionsPopup.MenuVisibility)
            {
                RecordOptionsPopup.MenuVisibility = false;
            }

            ExecuteMultiKeyRecordButtonCommand();
        }

        /// <summary>
        /// Hides the entry's record options and the record-options tip.
        /// </summary>
        private void ExecuteCloseButtonCommand(object data)
        {
            (data as AccessoryMacroKey).RecordOptionsVisibility = false;

            if (RecordOptionsPopup != null && RecordOptionsPopup.MenuVisibility)
            {
                RecordOptionsPopup.MenuVisibility = false;
            }
        }

        /// <summary>
        /// Shows the entry's record options in place of its record button.
        /// </summary>
        private void ExecuteRecordButtonCommand(object data)
        {
            this.LogInfo($"ExecuteRecordButtonCommand( {data})");
            (data as AccessoryMacroKey).RecordOptionsVisibility = true;
            (data as AccessoryMacroKey).RecordVisibility = false;
        }

        /// <summary>
        /// Rewrites every editable entry, the clicked one and its partner, with the pressed key.
        /// Both get the hook's raw scan code, without the NumLock mapping or the 128 offset used
        /// when recording.
        /// </summary>
        private void OnAccessoryKeyboardMultiKeyDownEdit(KeyDownEventObject obj)
        {
            var eventArgs = (KeyboardHookEventArgs)obj.Payload.Object;

            if (AccessoryMacroConsts.DoNotRecordTheKeyList.Contains(eventArgs.Key))
            {
                return;
            }

            foreach (var key in MacroItem.MultiKey)
            {
                if (key.CanBeEdited)
                {
                    key.VirtualKeyCode = eventArgs.VKCode;
                    key.ScanCode = eventArgs.ScanCode;
                    key.InputKey = eventArgs.Key;
                }
            }

        }

        /// <summary>
        /// Only InputButton changes; the entries keep the VirtualKeyCode they were recorded with.
        /// </summary>
        private void OnAccessoryMouseMultiKeyDownEdit(MouseDownEventObject obj)
        {
            var eventArgs = (MouseEventExtArgs)obj.Payload.Object;

            if (AccessoryMacroConsts.DoNotRecordTheMouseList.Contains(eventArgs.Button))
            {
                return;
            }

            foreach (var key in MacroItem.MultiKey)
            {
                if (key.CanBeEdited)
                {
                    key.InputButton = eventArgs.Button;
                }
            }
        }

        /// <summary>
        /// Records a key press. Auto-repeat downs of a held key and excluded keys are ignored. A
        /// delay comes first: in insert mode through ProcessInsertDelayKeyDown, otherwise measured
        /// from the last entry's timestamp when the sequence is not empty. Example: last entry at
        /// 1000, press at 1250, RecordedDelay gives a 250 delay, then the KeyDown.
        /// </summary>
        private void OnAccessoryKeyboardMultiKeyDown(KeyDownEventObject obj)
        {
            var eventArgs = (KeyboardHookEventArgs)obj.Payload.Object;

            if (_keydownTable.Contains(eventArgs.VKCode)
                || AccessoryMacroConsts.DoNotRecordTheKeyList.Contains(eventArgs.Key))
            {
                return;
            }

            _keydownTable.Add(eventArgs.VKCode);
            _keyupTable.Add(eventArgs.VKCode);

            if (_insertIndex > -1)
            {
                ProcessInsertDelayKeyDown(eventArgs.Time);
            }
            else
            {
                if (MacroItem.MultiKey.Count > 0)
                {
                    var timestamp = MacroItem.MultiKey[MacroItem.MultiKey.Count - 1].Timestamp;
                    var delayKey = CreateDelayMacroKey(eventArgs.Time, timestamp);
                    UpdateMultiKey(delayKey);
                }
            }

            var key = new AccessoryMacroKey()
            {
                VirtualKeyCode = eventArgs.VKCode,
                ScanCode = _keyboardKeyCodeDictionary.ContainsKey(eventArgs.VKCode) && Keyboard.IsKeyToggled(Key.NumLock)
                                                ? _keyboardKeyCodeDictionary[eventArgs.VKCode] : eventArgs.ScanCode,
                MacroKeyType = AccessoryMacroKeyType.KeyDown,
                InputKey = eventArgs.Key,
                Timestamp = eventArgs.Time,
                ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow.png",
                IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png",
                ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush
            };

            UpdateMultiKey(key);
        }

        private void OnAccessoryKeyboardMultiKeyUp(KeyUpEventObject obj)
        {
            var eventArgs = (KeyboardHookEventArgs)obj.Payload.Object;

            // An up for a key whose down was not recorded, such as one held when recording began,
            // is dropped.
            if (!_keydownTable.Contains(eventArgs.VKCode))
            {
                return;
            }

            if (!_keyupTable.Contains(eventArgs.VKCode)
                || AccessoryMacroConsts.DoNotRecordTheKeyList.Contains(eventArgs.Key))
            {
                return;
            }

            _keydownTable.Remove(eventArgs.VKCode);
            _keyupTable.Remove(eventArgs.VKCode);

            // A delay measured from the previous entry goes before the KeyUp, both in insert and
            // append mode.
            if (_insertIndex > -1)
            {
                ProcessInsertDelayKeyUp(eventArgs.Time);
            }
            else
            {
                var timestamp = MacroItem.MultiKey[MacroItem.MultiKey.Count - 1].Timestamp;
                var delayKey = CreateDelayMacroKey(eventArgs.Time, timestamp);
                UpdateMultiKey(delayKey);
            }

            // Key-up scan codes get the 128 offset unless the NumLock mapping supplies the value.
            var key = new AccessoryMacroKey()
            {
                VirtualKeyCode = eventArgs.VKCode,
                ScanCode = _keyboardKeyCodeDictionary.ContainsKey(eventArgs.VKCode) && Keyboard.IsKeyToggled(Key.NumLock)
                                                ? _keyboardKeyCodeDictionary[eventArgs.VKCode] : eventArgs.ScanCode + 128,
                MacroKeyType = AccessoryMacroKeyType.KeyUp,
                InputKey = eventArgs.Key,
                Timestamp = eventArgs.Time,
                ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow.png",
                IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png",
                ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush
            };

            UpdateMultiKey(key);

            // Position just after the inserted block, clamped to the last index. If that is not
            // the end and holds a non-delay entry, a delay is added after the new KeyUp to
            // separate it from the following original entry; under RecordedDelay it is 0 because
            // both times are equal.
            var insertEndIndex = _insertIndex + _insertCount;
            if (insertEndIndex >= MacroItem.MultiKey.Count)
            {
                insertEndIndex = MacroItem.MultiKey.Count - 1;
            }

            if (insertEndIndex != MacroItem.MultiKey.Count - 1
                && MacroItem.MultiKey[insertEndIndex].MacroKeyType != AccessoryMacroKeyType.DelayTime)
            {
                var delayKey = CreateDelayMacroKey(eventArgs.Time, eventArgs.Time);
                UpdateMultiKey(delayKey);
            }
        }

        /// <summary>
        /// Records a mouse press unless mouse recording is disabled or the button is excluded;
        /// unlike keys there is no held-button table, so each down is recorded. Delays follow the
        /// same rules as key presses.
        /// </summary>
        private void OnAccessoryMouseMultiKeyDown(MouseDownEventObject obj)
        {
            if (_disabledMouseRecording)
            {
                return;
            }

            var eventArgs = (MouseEventExtArgs)obj.Payload.Object;

            if (AccessoryMacroConsts.DoNotRecordTheMouseList.Contains(eventArgs.Button))
            {
                return;
            }

            if (_insertIndex > -1)
            {
                ProcessInsertDelayKeyDown(eventArgs.Time);
            }
            else
            {
                if (MacroItem.MultiKey.Count > 0)
                {
                    var timestamp = MacroItem.MultiKey[MacroItem.MultiKey.Count - 1].Timestamp;
                    var delayKey = CreateDelayMacroKey(eventArgs.Time, timestamp);
                    UpdateMultiKey(delayKey);
                }
            }

            var key = new AccessoryMacroKey()
            {
                MacroKeyType = AccessoryMacroKeyType.MouseDown,
                InputButton = eventArgs.Button,
                VirtualKeyCode = _mouseKeyCodesDictionary[eventArgs.Button],
                Timestamp = eventArgs.Time,
                ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow.png",
                IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse.png",
                ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush
            };

            UpdateMultiKey(key);
        }

        /// <summary>
        /// Records a mouse release with the same delay and separator rules as key releases; it does
        /// not check that a matching down was recorded.
        /// </summary>
        private void OnAccessoryMouseMultiKeyUp(MouseUpEventObject obj)
        {
            if (_disabledMouseRecording)
            {
                return;
            }

            var eventArgs = (MouseEventExtArgs)obj.Payload.Object;

            if (AccessoryMacroConsts.DoNotRecordTheMouseList.Contains(eventArgs.Button))
            {
                return;
            }

            if (_insertIndex > -1)
            {
                ProcessInsertDelayKeyUp(eventArgs.Time);
            }
            else
            {
                var timestamp = MacroItem.MultiKey[MacroItem.MultiKey.Count - 1].Timestamp;
                var delayKey = CreateDelayMacroKey(eventArgs.Time, timestamp);
                UpdateMultiKey(delayKey);
            }

            var key = new AccessoryMacroKey()
            {
                MacroKeyType = AccessoryMacroKeyType.MouseUp,
                InputButton = eventArgs.Button,
                VirtualKeyCode = _mouseKeyCodesDictionary[eventArgs.Button],
                Timestamp = eventArgs.Time,
                ImageSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow.png",
                IconSource = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse.png",
                ForegroundColor = Application.Current.Resources["BlackColor"] as SolidColorBrush
            };

            UpdateMultiKey(key);

            var insertEndIndex = _insertIndex + _insertCount;
            if (insertEndIndex >= MacroItem.MultiKey.Count)
            {
                insertEndIndex = MacroItem.MultiKey.Count - 1;
            }

            if (insertEndIndex != MacroItem.MultiKey.Count - 1
                && MacroItem.MultiKey[insertEndIndex].MacroKeyType != AccessoryMacroKeyType.DelayTime)
            {
                var delayKey = CreateDelayMacroKey(eventArgs.Time, eventArgs.Time);
                UpdateMultiKey(delayKey);
            }
        }

        /// <summary>
        /// Ignored while recording. Remembers the hovered entry and hides the first other record
        /// button it finds. The loop stops at the first entry with either popup, and if that entry
        /// shows record options, this entry's record button is not shown.
        /// </summary>
        private void ExecuteInsertKeyMouseEnterCommand(object data)
        {
            if (RecodingImageVisibility)
            {
                return;
            }
            _currentKey = data as AccessoryMacroKey;
            var recordOptionsVisible = false;
            foreach (AccessoryMacroKey key in MacroItem.MultiKey)
            {
                if (key.RecordVisibility)
                {
                    key.RecordVisibility = false;
                    break;
                }
                if (key.RecordOptionsVisibility)
                {
                    recordOptionsVisible = true;
                    break;
                }
            }
            if (!recordOptionsVisible)
            {
                _currentKey.RecordVisibility = true;
            }

        }

        private void ExecuteInsertKeyMouseLeaveCommand(object data)
        {
        }

        private void ExecuteCleanAllButtonMouseEnterCommand(object data)
        {
            _disabledMouseRecording = true;
        }

        private void ExecuteCleanAllButtonMouseLeaveCommand(object data)
        {
            _disabledMouseRecording = false;
        }

        private void ExecuteStopRecordingButtonMouseEnterCommand(object data)
        {
            _disabledMouseRecording = true;
        }

        private void ExecuteStopRecordingButtonMouseLeaveCommand(object data)
        {
            _disabledMouseRecording = false;
        }

        /// <summary>
        /// Adds an entry unless the non-delay count already reaches the cap; over the cap, delays
        /// are dropped too and recording keeps running. Example: 100 key entries and 99 delays give
        /// 199 minus 99, which reaches 100, so nothing more is added. In insert mode the entry goes
        /// to the running insert position, or the end when past it.
        /// </summary>
        private void UpdateMultiKey(AccessoryMacroKey key)
        {
            var delayKeyCount = MacroItem.MultiKey.Where(x => x.MacroKeyType == AccessoryMacroKeyType.DelayTime).ToList().Count;
            var isOverMaxRecord = (MacroItem.MultiKey.Count - delayKeyCount >= _maxRecordCount);
            if (isOverMaxRecord)
            {
                return;
            }

            if (_insertIndex > -1)
            {
                if (_insertIndex + _insertCount < MacroItem.MultiKey.Count)
                {
                    MacroItem.MultiKey.Insert(_insertIndex + _insertCount, key);
                }
                else
                {
                    MacroItem.MultiKey.Add(key);
                }
                _insertCount++;
            }
            else
            {
                MacroItem.MultiKey.Add(key);
            }

            // Only keyboard entries go to the special-key checker; a reported match stops
            // recording at once.
            if (key.MacroKeyType == AccessoryMacroKeyType.KeyDown
                || key.MacroKeyType == AccessoryMacroKeyType.KeyUp)
            {
                if (_specialKeyChecker.CheckInputSpecialKeys(key.InputKey, (int)key.MacroKeyType))
                {
                    ExecuteStopRecordingButtonCommand(null);
                }
            }
        }

        /// <summary>
        /// Builds a delay entry: under RecordedDelay the hook times are subtracted, for example
        /// 1250 minus 1000 gives 250; under FixedDelay it uses FixedDelayInput; any other option
        /// leaves DelayTime unset.
        /// </summary>
        private AccessoryMacroKey CreateDelayMacroKey(int keyEndTime, int keyStartTime)
        {
            var delayKey = new AccessoryMacroKey()
            {
                MacroKeyType = AccessoryMacroKeyType.DelayTime
            };

            if (DelayOption == MultiKeyEventArgs.DelayOptions.RecordedDelay)
            {
                delayKey.DelayTime = keyEndTime - keyStartTime;
            }
            else if (DelayOption == MultiKeyEventArgs.DelayOptions.FixedDelay)
            {
                delayKey.DelayTime = FixedDelayInput;
            }

            return delayKey;
        }

        /// <summary>
        /// Folds each run of consecutive delays into its first entry and removes the rest, highest
        /// index first. Example: Delay 30, Delay 20, Delay 10 become one Delay 60. The i++ inside
        /// the inner loop skips merged entries so they are not taken as new runs.
        /// </summary>
        private void MergeAdjacentDelay()
        {
            List<int> keysToRemove = new List<int>();

            for (int i = 0; i < MacroItem.MultiKey.Count; i++)
            {
                if (MacroItem.MultiKey[i].MacroKeyType == AccessoryMacroKeyType.DelayTime)
                {
                    for (int j = i + 1; j < MacroItem.MultiKey.Count; j++)
                    {
                        if (MacroItem.MultiKey[j].MacroKeyType != AccessoryMacroKeyType.DelayTime)
                        {
                            break;
                        }
                        MacroItem.MultiKey[i].DelayTime += MacroItem.MultiKey[j].DelayTime;
                        keysToRemove.Add(j);
                        i++;
                    }
                }
            }

            // reverse sort
            keysToRemove.Sort();
            keysToRemove.Reverse();

            foreach (int index in keysToRemove)
            {
                MacroItem.MultiKey.RemoveAt(index);
            }
        }

        /// <summary>
        /// Places the delay before an inserted press. With entries already inserted, a trailing
        /// separator delay is removed first and the new delay is measured from the entry before it.
        /// Example: insert at 5 with Delay, Down X, Delay, Up X, separator inserted gives count 5;
        /// pressing Y removes the separator at 9 and inserts a delay measured from Up X at 8.
        /// </summary>
        private void ProcessInsertDelayKeyDown(int time)
        {
            AccessoryMacroKey delayKey;

            if (_insertCount > 0)
            {
                var delayKeyIndex = _insertIndex + _insertCount - 1;
                if (delayKeyIndex >= MacroItem.MultiKey.Count)
                {
                    delayKeyIndex = MacroItem.MultiKey.Count - 1;
                }

                if (MacroItem.MultiKey[delayKeyIndex].MacroKeyType == AccessoryMacroKeyType.DelayTime)
                {
                    MacroItem.MultiKey.RemoveAt(delayKeyIndex);
                    _insertCount--;
                    delayKeyIndex--;
                }

                var timestamp = MacroItem.MultiKey[delayKeyIndex].Timestamp;
                delayKey = CreateDelayMacroKey(time, timestamp);
                UpdateMultiKey(delayKey);
            }
            else
            {
                // For the first inserted entry, a delay is added only when the entry before the
                // insert point exists and is not a delay; it is 0 under RecordedDelay.
                var delayKeyIndex = _insertIndex - 1;
                if (delayKeyIndex >= 0 && MacroItem.MultiKey[delayKeyIndex].MacroKeyType != AccessoryMacroKeyType.DelayTime)
                {
                    delayKey = CreateDelayMacroKey(time, time);
                    UpdateMultiKey(delayKey);
                }
            }
        }

        /// <summary>
        /// Adds the delay before an inserted release, measured from the last inserted entry,
        /// clamped to the last index.
        /// </summary>
        private void ProcessInsertDelayKeyUp(int time)
        {
            AccessoryMacroKey delayKey;
            var delayKeyIndex = _insertIndex + _insertCount - 1;
            if (delayKeyIndex >= MacroItem.MultiKey.Count)
            {
                delayKeyIndex = MacroItem.MultiKey.Count - 1;
            }

            var timestamp = MacroItem.MultiKey[delayKeyIndex].Timestamp;
            delayKey = CreateDelayMacroKey(time, timestamp);
            UpdateMultiKey(delayKey);
        }

        /// <summary>
        /// Selects the repeat combo index for the stored option, only when the repeat options are
        /// visible. Example: RepeatXtime selects index 1.
        /// </summary>
        private void UpdateMultiKeyView()
        {
            if (RepeatOptionsVisibility)
            {
                if (RepeatOptionDictionary.ContainsValue(MacroItem.RepeatOptions))
                {
                    (RepeatOptionsComboBox as ComboBoxMenuItem).MenuSelectedIndex = RepeatOptionDictionary.Where(x => x.Value == MacroItem.RepeatOptions).FirstOrDefault().Key;
                }
            }
        }
        #endregion

        #region Text
        /// <summary>
        /// Maximum number of key downs in a shortcut.
        /// </summary>
        private const int _maxKeysRecorded = 3;
        /// <summary>
        /// Delay placed between shortcut and modifier entries.
        /// </summary>
        private const int _fixedDelayTime = 50;
        private DelegateCommand<string> _gotfocusCommand;
        private DelegateCommand<string> _lostfocusCommand;
        private DelegateCommand<string> _buttonClickCommand;
        private string _keyCombinationTextboxText;
        private DelegateCommand<string> _keyModifierTextGotfocusCommand;
        private DelegateCommand<string> _keyModifierTextLostfocusCommand;
        /// <summary>
        /// Last virtual key pressed in the shortcut box, used to drop auto-repeat; 0xff is the
        /// reset value, restored on release and on losing focus.
        /// </summary>
        private int _shortcutPreviousVKCode = 0xff;
        /// <summary>
        /// Same guard for the key modifier box; only gaining focus resets it.
        /// </summary>
        private int _textPreviousVKCode = 0xff;
        private string _keyModifierTextboxText;
        private const string KeyModifierGroup = "KeyModifierGroup";
        private MenuItem _msgPopup;

        public DelegateCommand<string> GotfocusCommand
        {
            get
            {
                if (_gotfocusCommand == null)
                {
                    _gotfocusCommand = new DelegateCommand<string>(ExecuteGotfocusCommand);
                }

                return _gotfocusCommand;
            }
        }
        public DelegateCommand<string> LostfocusCommand
        {
            get
            {
                if (_lostfocusCommand == null)
                {
                    _lostfocusCommand = new DelegateCommand<string>(ExecuteLostfocusCommand);
                }
                return _lostfocusCommand;
            }
        }

        public DelegateCommand<string> ClearButtonCommand
        {
            get
            {
                if (_buttonClickCommand == null)
                {
                    _buttonClickCommand = new DelegateCommand<string>(ExecuteClearButtonCommand);
                }

                return _buttonClickCommand;
            }
        }

        public string KeyCombinationTextboxText
        {
            get { return _keyCombinationTextboxText; }
            set
            {
                SetProperty(ref _keyCombinationTextboxText, value);
            }
        }

        /// <summary>
        /// The shortcut box records keys only while focused, through these two handlers.
        /// </summary>
        private void ExecuteGotfocusCommand(string data)
        {
            OmenHwndSourceHook.Instance.RegisterKeyDownEvent(OnAccessoryKeyboardKeyDown);
            OmenHwndSourceHook.Instance.RegisterKeyUpEvent(OnAccessoryKeyboardKeyUp);
        }

        private void ExecuteLostfocusCommand(string data)
        {
            OmenHwndSourceHook.Instance.UnRegisterKeyDownEvent(OnAccessoryKeyboardKeyDown);
            OmenHwndSourceHook.Instance.UnRegisterKeyUpEvent(OnAccessoryKeyboardKeyUp);
            _shortcutPreviousVKCode = 0xff;
        }

        /// <summary>
        /// Clears the recorded shortcut and its text.
        /// </summary>
        private void ExecuteClearButtonCommand(string data)
        {
            MacroItem.ShortcutKey.Clear();

            KeyCombinationTextboxText = string.Empty;
        }

        /// <summary>
        /// Records a shortcut press. Downs minus ups are counted first; a balanced count means the
        /// previous combination was fully released, so the shortcut starts over. Up to three downs
        /// are kept, and an auto-repeat of the last key is ignored. Example: Ctrl, Shift and S give
        /// three downs, each followed by a 50 delay, and the text "LeftCtrl+LeftShift+S"; a fourth
        /// key is ignored.
        /// </summary>
        private void OnAccessoryKeyboardKeyDown(KeyDownEventObject obj)
        {
            var eventArgs = (KeyboardHookEventArgs)obj.Payload.Object;
            if (AccessoryMacroConsts.DoNotRecordTheKeyList.Contains(eventArgs.Key))
            {
                return;
            }

            var keyDownUpItemCount = 0;
            foreach (var item in MacroItem.ShortcutKey)
            {
                if (item.MacroKeyType == AccessoryMacroKeyType.KeyDown)
                {
                    keyDownUpItemCount++;
                }
                else if (item.MacroKeyType == AccessoryMacroKeyType.KeyUp)
                {
                    keyDownUpItemCount--;
                }
            }

            if (keyDownUpItemCount == 0)
            {
                MacroItem.ShortcutKey.Clear();
            }

            if (KeysRecorded() >= _maxKeysRecorded || _shortcutPreviousVKCode == eventArgs.VKCode)
            {
                return;
            }

            _shortcutPreviousVKCode = eventArgs.VKCode;

            var key = new AccessoryMacroKey()
            {
                VirtualKeyCode = eventArgs.VKCode,
                ScanCode = _keyboardKeyCodeDictionary.ContainsKey(eventArgs.VKCode) && Keyboard.IsKeyToggled(Key.NumLock)
                                                ? _keyboardKeyCodeDictionary[eventArgs.VKCode] : eventArgs.ScanCode,
                MacroKeyType = AccessoryMacroKeyType.KeyDown,
                InputKey = eventArgs.Key
            };

            MacroItem.ShortcutKey.Add(key);

            var delayKey = new AccessoryMacroKey()
            {
                MacroKeyType = AccessoryMacroKeyType.DelayTime,
                DelayTime = _fixedDelayTime
            };

            MacroItem.ShortcutKey.Add(delayKey);

            UpdateShortcutView();
        }

        /// <summary>
        /// Records a release only when this key has more downs than ups in the shortcut; a 50
        /// delay, then the KeyUp, are appended. Resetting the previous code lets the same key be
        /// pressed again.
        /// </summary>
        private void OnAccessoryKeyboardKeyUp(KeyUpEventObject obj)
        {
            var eventArgs = (KeyboardHookEventArgs)obj.Payload.Object;
            if (AccessoryMacroConsts.DoNotRecordTheKeyList.Contains(eventArgs.Key))
            {
                return;
            }

            var keyDownUpItemMatched = 0;
            foreach (var item in MacroItem.ShortcutKey)
            {
                if (item.InputKey == eventArgs.Key)
                {
                    if (item.MacroKeyType == AccessoryMacroKeyType.KeyDown)
                    {
                        keyDownUpItemMatched++;
                    }
                    else if (item.MacroKeyType == AccessoryMacroKeyType.KeyUp)
                    {
                        keyDownUpItemMatched--;
                    }
                }
            }
            if (keyDownUpItemMatched <= 0)
            {
                return;
            }

            _shortcutPreviousVKCode = 0xff;

            var delayKey = new AccessoryMacroKey()
            {
                MacroKeyType = AccessoryMacroKeyType.DelayTime,
                DelayTime = _fixedDelayTime
            };

            MacroItem.ShortcutKey.Add(delayKey);

            var key = new AccessoryMacroKey()
            {
                VirtualKeyCode = eventArgs.VKCode,
                ScanCode = _keyboardKeyCodeDictionary.ContainsKey(eventArgs.VKCode) && Keyboard.IsKeyToggled(Key.NumLock)
                                                ? _keyboardKeyCodeDictionary[eventArgs.VKCode] : eventArgs.ScanCode + 128,
                MacroKeyType = AccessoryMacroKeyType.KeyUp,
                InputKey = eventArgs.Key
            };

            MacroItem.ShortcutKey.Add(key);
        }

        /// <summary>
        /// Counts KeyDown entries, stopping at the limit.
        /// </summary>
        private int KeysRecorded()
        {
            var keysRecorded = 0;

            foreach (var key in MacroItem.ShortcutKey)
            {
                if (key.MacroKeyType == AccessoryMacroKeyType.KeyDown)
                {
                    if (++keysRecorded >= _maxKeysRecorded) break;
                }
            }

            return keysRecorded;
        }

        /// <summary>
        /// Joins the names of the KeyDown entries with "+", writing Key.Next as PageDown, and trims
        /// the trailing "+"; an empty shortcut gives empty text.
        /// </summary>
        private void UpdateShortcutView()
        {
            KeyCombinationTextboxText = string.Empty;

            foreach (var key in MacroItem.ShortcutKey)
            {
                if (key.MacroKeyType == AccessoryMacroKeyType.KeyDown)
                {
                    if (key.InputKey == Key.Next)
                    {
                        KeyCombinationTextboxText += ("PageDown" + "+");
                    }
                    else
                    {
                        KeyCombinationTextboxText += (key.InputKey.ToString() + "+");
                    }
                }
            }

            if (!String.IsNullOrEmpty(KeyCombinationTextboxText))
            {
                KeyCombinationTextboxText = KeyCombinationTextboxText.Substring(0, KeyCombinationTextboxText.Length - 1);
            }
        }

        public string KeyModifierLabelContent
        {
            get { return Resources.Accessory_MacroCreator_Text_KeyModifier; }
        }
        public string KeyModifierTextBoxHint
        {
            get { return Resources.Accessory_MacroCreator_Text_KeyModifier_EnterAKey; }
        }
        public string CustomTextLabelContent
        {
            get { return Resources.Accessory_MacroCreator_Text_CustomText; }
        }

        public DelegateCommand<string> KeyModifierTextGotfocusCommand
        {
            get
            {
                if (_keyModifierTextGotfocusCommand == null)
                {
                    _keyModifierTextGotfocusCommand = new DelegateCommand<string>(ExecuteKeyModifierTextGotfocusCommand);
                }

                return _keyModifierTextGotfocusCommand;
            }
        }
        public DelegateCommand<string> KeyModifierTextLostfocusCommand
        {
            get
            {
                if (_keyModifierTextLostfocusCommand == null)
                {
                    _keyModifierTextLostfocusCommand = new DelegateCommand<string>(ExecuteKeyModifierTextLostfocusCommand);
                }
                return _keyModifierTextLostfocusCommand;
            }
        }

        public string KeyModifierTextboxText
        {
            get { return _keyModifierTextboxText; }
            set
            {
                SetProperty(ref _keyModifierTextboxText, value);
            }
        }

        /// <summary>
        /// Registers the modifier handlers while the box has focus and clears the repeat guard.
        /// </summary>
        private void ExecuteKeyModifierTextGotfocusCommand(string data)
        {
            OmenHwndSourceHook.Instance.RegisterKeyDownEvent(OnAccessoryKeyboardKeyDownText);
            OmenHwndSourceHook.Instance.RegisterKeyUpEvent(OnAccessoryKeyboardKeyUpText);
            _textPreviousVKCode = 0xff;
        }

        private void ExecuteKeyModifierTextLostfocusCommand(string data)
        {
            OmenHwndSourceHook.Instance.UnRegisterKeyDownEvent(OnAccessoryKeyboardKeyDownText);
            OmenHwndSourceHook.Instance.UnRegisterKeyUpEvent(OnAccessoryKeyboardKeyUpText);
        }

        /// <summary>
        /// Keeps a single modifier key: a new key clears the list and text, then stores one KeyDown
        /// with the raw scan code. Repeats of the same key, and the same key pressed again before
        /// the box regains focus, are ignored.
        /// </summary>
        private void OnAccessoryKeyboardKeyDownText(KeyDownEventObject obj)
        {
            var eventArgs = (KeyboardHookEventArgs)obj.Payload.Object;

            if (_textPreviousVKCode == eventArgs.VKCode
                || AccessoryMacroConsts.DoNotRecordTheKeyList.Contains(eventArgs.Key))
            {
                return;
            }

            MacroItem.ModifierKey.Clear();
            KeyModifierTextboxText = string.Empty;

            _textPreviousVKCode = eventArgs.VKCode;

            var key = new AccessoryMacroKey()
            {
                VirtualKeyCode = eventArgs.VKCode,
                ScanCode = eventArgs.ScanCode,
                MacroKeyType = AccessoryMacroKeyType.KeyDown,
                InputKey = eventArgs.Key
            };

            MacroItem.ModifierKey.Add(key);
            KeyModifierTextboxText = key.InputKey.ToString();

        }

        /// <summary>
        /// Appends a 50 delay and a KeyUp with the raw scan code for each non-excluded release,
        /// without checking for a matching down.
        /// </summary>
        private void OnAccessoryKeyboardKeyUpText(KeyUpEventObject obj)
        {
            var eventArgs = (KeyboardHookEventArgs)obj.Payload.Object;
            if (AccessoryMacroConsts.DoNotRecordTheKeyList.Contains(eventArgs.Key))
            {
                return;
            }
            var delayKey = new AccessoryMacroKey()
            {
                MacroKeyType = AccessoryMacroKeyType.DelayTime,
                DelayTime = _fixedDelayTime
            };

            MacroItem.ModifierKey.Add(delayKey);

            var key = new AccessoryMacroKey()
            {
                VirtualKeyCode = eventArgs.VKCode,
                ScanCode = eventArgs.ScanCode,
                MacroKeyType = AccessoryMacroKeyType.KeyUp,
                InputKey = eventArgs.Key
            };

            MacroItem.ModifierKey.Add(key);
        }
        public MenuItem MsgPopup
        {
            get
            {
                return _msgPopup;
            }
            set
            {
                SetProperty(ref _msgPopup, value);
            }
        }
        /// <summary>
        /// Hidden popup with its own close command; MenuData carries the modifier group name.
        /// </summary>
        public MenuItem GetDefaultMsgPopup()
        {
            return new MenuItem()
            {
                MenuName = Resources.Accessory_MacroCreator_Text_KeyCombination_Hint,
                MenuVisibility = false,
                MenuCommand = new DelegateCommand<string>(MsgTipCloseButtonClick),
                MenuData = KeyModifierGroup,
            };
        }

        private void MsgTipCloseButtonClick(object obj)
        {
            MsgPopup.MenuVisibility = false;
        }

        /// <summary>
        /// Creates the popup on first use, sets the modifier hint text and shows it.
        /// </summary>
        private void MsgToolTipButtonClick(object obj)
        {
            if (MsgPopup == null)
            {
                MsgPopup = GetDefaultMsgPopup();
            }
            MsgPopup.MenuName = Resources.Accessory_MacroCreator_Text_KeyModifier_Hint;
            if (!MsgPopup.MenuVisibility)
            {
                MsgPopup.MenuVisibility = true;
            }
        }

        /// <summary>
        /// Each read returns a new item with a new command that opens the modifier hint.
        /// </summary>
        public MenuItem KeyModifierTipButton
        {
            get
            {
                return new MenuItem()
                {
                    MenuCommand = new DelegateCommand<string>(MsgToolTipButtonClick),
                    MenuData = null
                };
            }
        }
        #endregion
        /// <summary>
        /// Static, so the value set from "EditType" is shared by every instance and sent back by
        /// Save as EditType.
        /// </summary>
        private static string _thisMacroType = string.Empty;
    }
}
