/*
 * Drives the editor for key-combination macros. It lists the model's KEY_COMBINATION macros as
 * ActiveMacroItem rows and turns the selected macro's actions into KeyInfoItem rows. It records
 * new key-down and key-up events from a keyboard hook into those rows, then writes them back to
 * the model as action strings with delay and play-mode settings. Control enters through bound
 * commands and the key-selection event: selecting a key finds the macro linked to it, and
 * selecting a macro moves the current key's link to it; each reload rebuilds the rows, the
 * remaining-event budget and both combo boxes in that order. IsSaved is the shared dirty flag:
 * edits clear it, saving or cancelling sets it, and while it is false a macro switch opens a
 * three-button confirm dialog instead of switching. ListBoxSelectionChangedCommand is nulled
 * around programmatic selection changes so they do not re-enter the selection handler, and
 * IsSelectionChanged blocks key-selection events while a macro switch is pending.
 */
using IXVEVO.Omen.Core;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.KeyboardRemapModule.Enums;
using IXVEVO.Omen.KeyboardRemapModule.Events;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.Structure.Macros;
using IXVEVO.Omen.KeyboardRemapUtility;
using IXVEVO.Omen.KeyboardRemapUtility.Structure;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.KeyboardRemapModule.Properties;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.ConfigureView
{
    /// <summary>
    /// View model for the key-combination panel; the base constructor receives the model and
    /// MacroItemType.KEY_COMBINATION, and all editing here works on ActiveMacroItem wrappers plus
    /// one flat KeyInfoItem list for the selected macro.
    /// </summary>
    public class MultiKeyViewModel : BaseViewModel
    {
        /// <summary>
        /// Reference instant for DateTimeToTimeStamp, taken when the instance is created, so
        /// recorded timestamps are milliseconds elapsed since construction; Convert.ToInt32 throws
        /// OverflowException once that exceeds int.MaxValue, about 24.8 days.
        /// </summary>
        private DateTime DateTimeInput { get; set; } = DateTime.Now;
        /// <summary>
        /// Offset between stored and displayed delays: GetKeyInfoItemCollection subtracts it when
        /// loading and ConvertKeyInfoItemCollectionToActionString adds it back when saving, so a
        /// stored 135 ms delay shows as 100 and a typed 100 is written as "135~;".
        /// </summary>
        private int _minimalDelayMs = 35;
        /// <summary>
        /// Most recent key event captured while recording; the hook handlers compare against it to
        /// drop a repeated event of the same kind for the same key, such as the stream of key-downs
        /// that arrives while a key is held.
        /// </summary>
        public KeyInfoItem TempKeyInfoItem { get; set; }
        /// <summary>
        /// Timestamp in milliseconds of the previous recorded event;
        /// SetInputKeyToKeyInfoItemCollection subtracts it from the new event's timestamp to get
        /// the recorded delay, then advances it.
        /// </summary>
        public int TimeStamp { get; set; }
        /// <summary>
        /// The key assigned item for editing.
        /// </summary>
        public KeyAssignedItem CurrentKeyAssignedItem {
            get
            {
                return _currentKeyAssignedItem;
            }
            set
            {
                SetProperty(ref _currentKeyAssignedItem, value);
            }
        }

        /// <summary>
        /// The remapped key string.
        /// </summary>
        public string RemapKeyStr
        {
            get
            {
                return _remapKeyStr;
            }
            set
            {
                // Line breaks in the key name are flattened to spaces, so "Ctrl\nA" is stored as
                // "Ctrl A"; null and empty values pass through unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("\n", " ");
                }
                SetProperty(ref _remapKeyStr, value);
            }
        }

        /// <summary>
        /// Delay option.
        /// </summary>
        public DelayOptionType DelayOption
        {
            get
            {
                return _delayOption;
            }
            set
            {
                // Runs on every assignment, even when the value does not change, and walks
                // KeyInfoItemCollection, so the collection must already be non-null; only the No
                // option disables the per-row delay boxes.
                UpdateDelayTimeEnabledState(value != DelayOptionType.No);
                SetProperty(ref _delayOption, value);
            }
        }

        /// <summary>
        /// Previous value of SelectedMacro, captured by its setter on every assignment;
        /// ConfirmDialogButtonClick uses it as the macro to save into (Save) or to restore (Cancel
        /// or close) when a switch away from unsaved edits is answered.
        /// </summary>
        public ActiveMacroItem OldSelectedMacro { get; set; }
        /// <summary>
        /// Dirty flag for the whole editor: set false by edits, by starting a recording and by
        /// option changes; setting it true also discards both pending-delete lists by replacing
        /// them with new empty lists.
        /// </summary>
        public bool IsSaved
        {
            get 
            {
                return _isSaved;
            }
            set
            {
                if (value)
                {
                    NeedDelActiveMacroItemList = new List<ActiveMacroItem>();
                    NeedDelLinkItemList = new List<KeyAssignedItem>();
                }
                SetProperty(ref _isSaved, value);
            }
        }
        /// <summary>
        /// Macros removed in the UI; the Save path of SyncModelMacroList removes each of them from
        /// the model before saving the remaining macros, and the list is emptied whenever IsSaved
        /// becomes true.
        /// </summary>
        public List<ActiveMacroItem> NeedDelActiveMacroItemList { get; set; } = new List<ActiveMacroItem>();
        /// <summary>
        /// Reset together with NeedDelActiveMacroItemList whenever IsSaved is set to true.
        /// </summary>
        public List<KeyAssignedItem> NeedDelLinkItemList { get; set; } = new List<KeyAssignedItem>();
        /// <summary>
        /// Pushes the enabled state onto every row and, where a row carries a key-up sub row, onto
        /// that sub row too; it iterates a ToList snapshot of the collection.
        /// </summary>
        private void UpdateDelayTimeEnabledState(bool isEnabled)
        {
            var keyInfoItemCollectionCopy = KeyInfoItemCollection.ToList();
            foreach (var keyInfoItem in keyInfoItemCollectionCopy)
            {
                keyInfoItem.IsDelayTimeEnabled = isEnabled;
                if (keyInfoItem.IsSubItemEnable)
                {
                    keyInfoItem.SubKeyInfoItem.IsDelayTimeEnabled = isEnabled;
                }
            }
        }

        /// <summary>
        /// Ready for recording.
        /// </summary>
        public bool IsRecording
        {
            get
            {
                return _isRecording;
            }
            set
            {
                SetProperty(ref _isRecording, value);
            }
        }

        /// <summary>
        /// Show or hide recording UI.
        /// </summary>
        public bool IsShowRecordUI
        {
            get
            {
                return _isShowRecordUI;
            }
            set
            {
                SetProperty(ref _isShowRecordUI, value);
            }
        }

        /// <summary>
        /// Show the info of input keys.
        /// </summary>
        public bool IsKeyInfoEmpty
        {
            get
            {
                return _isKeyInfoEmpty;
            }
            set
            {
                SetProperty(ref _isKeyInfoEmpty, value);
            }
        }

        /// <summary>
        /// Delay option.
        /// </summary>
        public ComboBoxMenuItem DelayOptionComboBox
        {
            get
            {
                return _delayOptionComboBox;
            }
            set
            {
                SetProperty(ref _delayOptionComboBox, value);
            }
        }

        /// <summary>
        /// Action option.
        /// </summary>
        public ComboBoxMenuItem ActionOptionComboBox
        {
            get
            {
                return _actionOptionComboBox;
            }
            set
            {
                SetProperty(ref _actionOptionComboBox, value);
            }
        }

        /// <summary>
        /// Test input text area.
        /// </summary>
        public TestInputViewModel TestInputVM
        {
            get
            {
                return _testInputVM;
            }
            set
            {
                SetProperty(ref _testInputVM, value);
            }
        }

        public ConfirmDialogControlViewModel ConfirmDialogVM
        {
            get
            {
                return _confirmDialogVM;
            }
            set
            {
                SetProperty(ref _confirmDialogVM, value);
            }
        }

        /// <summary>
        /// Macro item mapper
        /// </summary>
        public ObservableCollection<MacroItem> MacroList
        {
            get
            {
                return _macroList;
            }
            set
            {
                SetProperty(ref _macroList, value);
            }
        }
        /// <summary>
        /// Active macro item mapper
        /// </summary>
        public ObservableCollection<ActiveMacroItem> ActiveMacroCollection
        {
            get
            {
                return _activeMacroCollection;
            }
            set
            {
                SetProperty(ref _activeMacroCollection, value);
            }
        }

        /// <summary>
        /// Selected Item
        /// </summary>
        public ActiveMacroItem SelectedMacro {
            get
            {
                return _selectedMacro;
            }
            set
            {
                // Captured before SetProperty so OldSelectedMacro holds the outgoing selection; a
                // null or repeated assignment overwrites it as well.
                OldSelectedMacro = SelectedMacro;
                SetProperty(ref _selectedMacro, value);
            }
        }

        /// <summary>
        /// Macro key item collection.
        /// </summary>
        public ObservableCollection<KeyInfoItem> KeyInfoItemCollection
        {
            get
            {
                return _keyInfoItemCollection;
            }
            set
            {
                // IsKeyInfoEmpty is derived only on assignment, not from later Add or Remove
                // calls: null or an empty collection gives true, and one or more rows give false.
                if (value != null && value.Count > 0)
                {
                    IsKeyInfoEmpty = false;
                }
                else
                {
                    IsKeyInfoEmpty = true;
                }
                SetProperty(ref _keyInfoItemCollection, value);
            }
        }

        /// <summary>
        /// Starts true, consistent with the empty row list the constructor assigns while nothing is
        /// selected.
        /// </summary>
        private bool _isKeyInfoEmpty = true;

        /// <summary>
        /// Starts true because nothing has been edited when the view model is created.
        /// </summary>
        private bool _isSaved = true;

        /// <summary>
        /// Text For GlobalDelay.
        /// </summary>
        public string GlobalDelayTime
        {
            get
            {
                return _globalDelayTime;
            }
            set
            {
                // Clamps the text to 0–99999 before storing it. Empty, zero or negative input
                // becomes "0", "123456" becomes "99999", and text that Convert.ToInt32 cannot
                // parse or that overflows an int, such as "abc" or "99999999999", also becomes
                // "0"; in-range text such as "250" is stored as typed. Because of this the backing
                // field holds an empty string only until the first assignment.
                try
                {
                    if (string.IsNullOrEmpty(value) || Convert.ToInt32(value) <= 0)
                    {
                        value = "0";
                    }
                    else if (Convert.ToInt32(value) > 99999)
                    {
                        value = "99999";
                    }
                }
                catch
                {
                    value = "0";
                }
                SetProperty(ref _globalDelayTime, value);
            }
        }

        /// <summary>
        /// Text For RepeatTimes.
        /// </summary>
        public string RepeatTimes {
            get
            {
                return _repeatTimes;
            }
            set
            {
                // Clamps the text to 2–999: empty, "1" or "-3" becomes "2", "1500" becomes "999",
                // and unparsable or overflowing text becomes "2". PlayN mode stores this number
                // directly as MacroItem.Mode, and the range keeps it apart from the values 1, 1000
                // and 2000 used for the other play modes.
                try
                {
                    if (string.IsNullOrEmpty(value) || Convert.ToInt32(value) < 2)
                    {
                        value = "2";
                    }
                    else if (Convert.ToInt32(value) > 999)
                    {
                        value = "999";
                    }
                }
                catch
                {
                    value = "2";
                }
                SetProperty(ref _repeatTimes, value);
            }
        }

        /// <summary>
        /// Show GlobalDelayTime or not.
        /// </summary>
        public bool IsShowGlobalDelayTime
        {
            get
            {
                return _isShowGlobalDelayTime;
            }
            set
            {
                SetProperty(ref _isShowGlobalDelayTime, value);
            }
        }

        /// <summary>
        /// Show RepeatTimes or not.
        /// </summary>
        public bool IsShowRepeatTimes
        {
            get
            {
                return _isShowRepeatTimes;
            }
            set
            {
                SetProperty(ref _isShowRepeatTimes, value);
            }
        }

        /// <summary>
        /// Remained keys Count.
        /// </summary>
        public string KeysRemainingCount
        {
            get
            {
                return _keysRemainingCount;
            }
            set
            {
                SetProperty(ref _keysRemainingCount, value);
            }
        }

        /// <summary>
        /// True while a macro selection change is being handled; ListBoxSelectionChanged leaves it
        /// true when it opens the confirm dialog, so KeySelectionChangeHandler ignores
        /// key-selection events until ConfirmDialogButtonClick clears it.
        /// </summary>
        public bool IsSelectionChanged { get; set; }

        /// <summary>
        /// Assigned once in the constructor; its handler creates a new macro row and saves it to
        /// the model at once.
        /// </summary>
        public DelegateCommand CreateNewMacroCommand
        {
            get
            {
                return _createNewMacroCommand;
            }
            set
            {
                SetProperty(ref _createNewMacroCommand, value);
            }
        }

        public DelegateCommand<object> ExpandedViewCheckedCommand
        {
            get
            {
                return _expandedViewCheckedCommand;
            }
            set
            {
                SetProperty(ref _expandedViewCheckedCommand, value);
            }
        }

        /// <summary>
        /// Receives a MacroKeyButtonType name as a string; MacroKeyButtonClick splits it into the
        /// Cancel, Keep, Clear and save paths.
        /// </summary>
        public DelegateCommand<object> MacroKeyButtonClickCommand
        {
            get
            {
                return _macroKeyButtonClickCommand;
            }
            set
            {
                SetProperty(ref _macroKeyButtonClickCommand, value);
            }
        }

        /// <summary>
        /// Set to null and recreated around every programmatic change of SelectedMacro, so that the
        /// list box selection event raised by that change does not run ListBoxSelectionChanged a
        /// second time.
        /// </summary>
        public DelegateCommand<object> ListBoxSelectionChangedCommand
        {
            get
            {
                return _listBoxSelectionChangedCommand;
            }
            set
            {
                SetProperty(ref _listBoxSelectionChangedCommand, value);
            }
        }

        /// <summary>
        /// Receives a RecordButtonType name; Stop ends recording and every other value starts a new
        /// recording.
        /// </summary>
        public DelegateCommand<object> RecordButtonClickCommand
        {
            get
            {
                return _recordButtonClickCommand;
            }
            set
            {
                SetProperty(ref _recordButtonClickCommand, value);
            }
        }

        /// <summary>
        /// Shared by all four buttons of the confirm dialog, including close; the string parameter
        /// tells them apart.
        /// </summary>
        public DelegateCommand<object> ConfirmDialogButtonClickCommand
        {
            get
            {
                return _confirmDialogButtonClickCommand;
            }
            set
            {
                SetProperty(ref _confirmDialogButtonClickCommand, value);
            }
        }

        /// <summary>
        /// Enter and lost focus on the global delay box both run TextboxEnterKey, so either one
        /// commits the typed value.
        /// </summary>
        public DelegateCommand<object> GlobalTextboxEnterKeyCommand
        {
            get
            {
                return _globalTextboxEnterKeyCommand;
            }
            set
            {
                SetProperty(ref _globalTextboxEnterKeyCommand, value);
            }
        }

        public DelegateCommand<object> GlobalTextboxLostFocusCommand
        {
            get
            {
                return _globalTextboxLostFocusCommand;
            }
            set
            {
                SetProperty(ref _globalTextboxLostFocusCommand, value);
            }
        }

        /// <summary>
        /// Only changes typed while the box has keyboard focus mark the editor unsaved.
        /// </summary>
        public DelegateCommand<object> RepeatTimesTextChangedCommand
        {
            get
            {
                return _repeatTimesTextChangedCommand;
            }
            set
            {
                SetProperty(ref _repeatTimesTextChangedCommand, value);
            }
        }

        public DelegateCommand<ComboBoxMenuItem> DelayOptionComboBoxSelectedChangeCommand
        {
            get
            {
                // Created on first read; GetDelayOptionComboBox reads it, so the command exists by
                // the time the combo box is built in the constructor.
                return _delayOptionComboBoxSelectedChangeCommand ?? (_delayOptionComboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(DelayOptionComboBoxChange));
            }
        }

        public DelegateCommand<ComboBoxMenuItem> ActionOptionComboBoxSelectedChangeCommand
        {
            get
            {
                // Created on first read, when GetActionOptionComboBox builds the action combo box.
                return _actionOptionComboBoxSelectedChangeCommand ?? (_actionOptionComboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(ActionOptionComboBoxChange));
            }
        }

        /// <summary>
        /// Clear All Click Command
        /// </summary>
        public DelegateCommand ClearAllClickCommand
        {
            get
            {
                // Created on first read; ClearAllClick stops recording, cancels unsaved edits and
                // reloads the macro rows from the model.
                return _clearAllClickCommand ?? (_clearAllClickCommand = new DelegateCommand(ClearAllClick));
            }
        }

        /// <summary>
        /// Clean every thing when user move out.
        /// </summary>
        public DelegateCommand DisposeCommand
        {
            get
            {
                // Created on first read; runs the same Dispose that is used when another key gets
                // selected.
                return _disposeCommand ?? (_disposeCommand = new DelegateCommand(Dispose));
            }
        }

        private KeyAssignedItem _currentKeyAssignedItem;
        private string _remapKeyStr;
        /// <summary>
        /// Default Recorded matches index 0 of the delay combo box.
        /// </summary>
        private DelayOptionType _delayOption = DelayOptionType.Recorded;
        private bool _isRecording = false;
        private bool _isShowRecordUI = false;
        /// <summary>
        /// Its item order (Recorded, Fixed, No) is what the indices 0, 1 and 2 in
        /// UpdateDelayOptionComboBox refer to.
        /// </summary>
        private ComboBoxMenuItem _delayOptionComboBox;
        /// <summary>
        /// Its item order (PlayOnce, PlayN, Repeat, Toggle) is what the indices 0 to 3 in
        /// UpdateActionOptionComboBox refer to.
        /// </summary>
        private ComboBoxMenuItem _actionOptionComboBox;
        private TestInputViewModel _testInputVM;
        private ConfirmDialogControlViewModel _confirmDialogVM;
        private ObservableCollection<MacroItem> _macroList;
        private ObservableCollection<ActiveMacroItem> _activeMacroCollection;
        private ActiveMacroItem _selectedMacro;
        /// <summary>
        /// Flat list of rows for the selected macro; a row may carry its matching key-up as
        /// SubKeyInfoItem, and the delay stored on a row or sub row is the pause after that event.
        /// </summary>
        private ObservableCollection<KeyInfoItem> _keyInfoItemCollection;
        /// <summary>
        /// Empty only until the first assignment through GlobalDelayTime; DelayOptionComboBoxChange
        /// treats that empty state as a request for the default of 300.
        /// </summary>
        private string _globalDelayTime = string.Empty;
        /// <summary>
        /// Matches the lower clamp of the RepeatTimes setter.
        /// </summary>
        private string _repeatTimes = "2";
        private bool _isShowGlobalDelayTime = false;
        private bool _isShowRepeatTimes = false;
        /// <summary>
        /// Remaining event budget as text; 99 is the cap used by GetKeysRemainingCount, by Clear
        /// and by a new recording, and the hook handlers stop recording events once it reaches 0.
        /// </summary>
        private string _keysRemainingCount = "99";
        private DelegateCommand _createNewMacroCommand;
        private DelegateCommand<object> _expandedViewCheckedCommand;
        private DelegateCommand<object> _macroKeyButtonClickCommand;
        private DelegateCommand<object> _listBoxSelectionChangedCommand;
        private DelegateCommand<object> _recordButtonClickCommand;
        private DelegateCommand<object> _confirmDialogButtonClickCommand;
        private DelegateCommand<object> _globalTextboxEnterKeyCommand;
        private DelegateCommand<object> _globalTextboxLostFocusCommand;
        private DelegateCommand<object> _repeatTimesTextChangedCommand;
        private DelegateCommand<ComboBoxMenuItem> _delayOptionComboBoxSelectedChangeCommand;
        private DelegateCommand<ComboBoxMenuItem> _actionOptionComboBoxSelectedChangeCommand;
        private DelegateCommand _clearAllClickCommand;
        private DelegateCommand _disposeCommand;
        /// <summary>
        /// Maps a virtual-key code to a one-shot flag: a code mapped to true makes
        /// KeyUpEventHandler drop the next key-up for that code and flip the flag to false. Filled
        /// on focus loss and emptied on focus gain.
        /// </summary>
        private Dictionary<int, bool> KeyDownTable = new Dictionary<int, bool>();
        /// <summary>
        /// Codes copied into KeyDownTable when the window loses focus, so until focus returns the
        /// first key-up of each of them is not recorded.
        /// </summary>
        private List<int> IgnoreKeyList = new List<int>() { 8, 9, 13, 20, 27, 91, 160, 161, 162, 163, 164, 165 };

        /// <summary>
        /// Order matters here: ActiveMacroCollection and the commands exist before the key rows are
        /// built, KeysRemainingCount counts the rows just built, and
        /// ConfirmDialogButtonClickCommand must be assigned before InitConfirmDialogVM copies it
        /// into the dialog's buttons.
        /// </summary>
        public MultiKeyViewModel(IKeyboardRemapModel model) : base(model, MacroItemType.KEY_COMBINATION)
        {
            TestInputVM = new TestInputViewModel();
            // Key selections made elsewhere reach KeySelectionChangeHandler through this
            // subscription.
            KeySelectEvents<KeyAssignedItem>.Instance.Subscribe(KeySelectionChangeHandler);
            Model = model;
            
            ActiveMacroCollection = GetActiveMacroItem();
            CreateNewMacroCommand = new DelegateCommand(CreateNewMacro);
            ExpandedViewCheckedCommand = new DelegateCommand<object>(ExpandedViewChecked);
            MacroKeyButtonClickCommand = new DelegateCommand<object>(MacroKeyButtonClick);
            ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
            RecordButtonClickCommand = new DelegateCommand<object>(RecordButtonClick);

            // SelectedMacro is still null here, so this yields an empty row list and hides the
            // recording UI.
            KeyInfoItemCollection = GetKeyInfoItemCollection();
            KeysRemainingCount = GetKeysRemainingCount();
            
            DelayOptionComboBox = GetDelayOptionComboBox();
            ActionOptionComboBox = GetActionOptionComboBox();
            
            ConfirmDialogButtonClickCommand = new DelegateCommand<object>(ConfirmDialogButtonClick);
            GlobalTextboxEnterKeyCommand = new DelegateCommand<object>(TextboxEnterKey);
            GlobalTextboxLostFocusCommand = new DelegateCommand<object>(TextboxEnterKey);
            RepeatTimesTextChangedCommand = new DelegateCommand<object>(OnTextChanged);
            // Relies on ConfirmDialogButtonClickCommand having been assigned a few lines above;
            // the dialog keeps the command reference it receives here.
            ConfirmDialogVM = InitConfirmDialogVM();
        }

        /// <summary>
        /// Builds a fresh table that maps each code in IgnoreKeyList to true; the ContainsKey check
        /// keeps Dictionary.Add from throwing if a code were listed twice.
        /// </summary>
        public Dictionary<int, bool> GetKeyIgnoreTable_WhenLostFocus()
        {
            Dictionary<int, bool> output = new Dictionary<int, bool>();
            for (int i = 0; i < IgnoreKeyList.Count; i++)
            {
                if (!output.ContainsKey(IgnoreKeyList[i]))
                {
                    output.Add(IgnoreKeyList[i], true);
                }
            }
            return output;
        }

        /// <summary>
        /// From now until OGHGotFocus empties the table, KeyUpEventHandler skips the first key-up
        /// of each listed code.
        /// </summary>
        public override void OGHLostFocus()
        {
            KeyDownTable = GetKeyIgnoreTable_WhenLostFocus();
        }

        /// <summary>
        /// Empties the table, so no key-up is skipped while the window has focus.
        /// </summary>
        public override void OGHGotFocus()
        {
            KeyDownTable = new Dictionary<int, bool>();
        }

        /// <summary>
        /// Handle all the keyboard hook events.
        /// </summary>
        /// <param name="obj"></param>
        public void KeyDownEventHandler(KeyDownEventObject obj)
        {
            // Registered with the hook only while recording. The payload carries the hook's
            // KeyboardHookEventArgs; VKCode is used both as the MacroTable lookup key, as a
            // string, and as the stored code.
            KeyboardHookEventArgs e = (KeyboardHookEventArgs)obj.Payload.Object;
            // A key-down for the key whose key-down was captured last is dropped, so holding a key
            // records one key-down however many repeats arrive.
            if(TempKeyInfoItem != null && TempKeyInfoItem.IsKeyDown && TempKeyInfoItem.KeyName == ConvertVKCodeToName(e.VKCode.ToString()))
            {
                return;
            }
            // Nothing is recorded once the budget of 99 events is used up, or when the hook
            // reports Key.None.
            if (Convert.ToInt32(KeysRemainingCount) < 1 || e.Key == Key.None)
            {
                return;
            }
            // Each recorded event costs one unit of the budget; a row with a key-up sub row
            // therefore counts twice, which matches GetKeysRemainingCount.
            KeysRemainingCount = (Convert.ToInt32(KeysRemainingCount) - 1).ToString();
            TempKeyInfoItem = CreateKeyInfoItem(e.VKCode.ToString(), true);
            // The timestamp is taken when the event is handled and becomes the basis for the delay
            // stored on the previous row.
            SetInputKeyToKeyInfoItemCollection(MacroActionType.KeyDown, DateTimeToTimeStamp());
            
        }

        public void KeyUpEventHandler(KeyUpEventObject obj)
        {
            // Mirror of KeyDownEventHandler for key releases, with one extra filter for codes
            // flagged in KeyDownTable.
            KeyboardHookEventArgs e = (KeyboardHookEventArgs)obj.Payload.Object;
            // A second key-up for the key whose key-up was captured last is dropped.
            if (TempKeyInfoItem != null && !TempKeyInfoItem.IsKeyDown && TempKeyInfoItem.KeyName == ConvertVKCodeToName(e.VKCode.ToString()))
            {
                return;
            }
            if (Convert.ToInt32(KeysRemainingCount) < 1 || e.Key == Key.None)
            {
                return;
            }
            // One-shot skip: a code flagged true loses its flag, and this key-up is neither
            // recorded nor charged to the budget; the budget check above runs first, so with 0
            // remaining the flag stays set.
            if(KeyDownTable.ContainsKey(e.VKCode) && KeyDownTable[e.VKCode] == true)
            {
                KeyDownTable[e.VKCode] = false;
                return;
            }

            KeysRemainingCount = (Convert.ToInt32(KeysRemainingCount) - 1).ToString();
            TempKeyInfoItem = CreateKeyInfoItem(e.VKCode.ToString(), false);
            SetInputKeyToKeyInfoItemCollection(MacroActionType.KeyUP, DateTimeToTimeStamp());
           
        }


        /// <summary>
        /// Called with the key picked for editing, or null. It hides the recording UI and runs
        /// Dispose, which stops a running recording and cancels unsaved edits, before anything
        /// else. The rest depends on IsCurrentView: in this view the macro linked to the key is
        /// selected and its rows are loaded; otherwise the key's name is taken off every macro row.
        /// </summary>
        private void KeySelectionChangeHandler(KeyAssignedItem current)
        {
            //if changing selection
            //throw post all keys
            if (IsSelectionChanged)
            {
                // Events that arrive while a macro switch is in progress, including one waiting on
                // the confirm dialog, are dropped entirely, so CurrentKeyAssignedItem keeps its
                // old value.
                return;
            }

            CurrentKeyAssignedItem = current;
            // Read before MenuData is filled from MacroTable below, so RemapKeyStr can be null for
            // a key whose MenuData starts empty.
            RemapKeyStr = CurrentKeyAssignedItem?.MenuData;
            IsShowRecordUI = false;
            Dispose();
            if (current != null)
            {
                if(CurrentKeyAssignedItem.MenuData == null)
                {
                    // Fills a missing display name from MacroTable by the key's virtual-key code;
                    // the comparisons below match macros by this name.
                    CurrentKeyAssignedItem.MenuData = Model.MacroTable[CurrentKeyAssignedItem.VKeyCode.ToString()].Name;
                }
                if (IsCurrentView)
                {                   
                    foreach (var macroItem in ActiveMacroCollection)
                    {
                        //deselect all selected
                        macroItem.IsSelected = false;
                    }
                    //watch out here is a hack.
                    //as select list box will select nothing when event handle finished, this will clear another selected data.
                    //so we need to cut off the binding first to avoid this. and rebind it after fix
                    ListBoxSelectionChangedCommand = null;
                    //fix a bug below, must initial selectedmacro to null, cannot select first link.
                    SelectedMacro = null;
                    // The loop below has no break, so if several macros list the key's name, the
                    // last one in the collection is selected.
                    ActiveMacroItem activeMacroItem = null;
                    foreach (var macroItem in ActiveMacroCollection)
                    {
                        //find the key selected, and select it in list box
                        if (macroItem.KeyAssignedItemCollection.Any(x => x.MenuData == Model.MacroTable[CurrentKeyAssignedItem.VKeyCode.ToString()].Name))
                        {
                            activeMacroItem = macroItem;
                        }
                    }
                    if (activeMacroItem != null)
                    {
                        activeMacroItem.IsSelected = true;
                        SelectedMacro = activeMacroItem;
                    }
                    //then rebing the command anyway
                    ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                    // Re-adds the rows so the list box shows the new IsSelected flags, and
                    // re-aligns SelectedMacro with the flagged row.
                    RefreshActiveMacroSelected();
                    // These four steps read SelectedMacro, so they run after it is settled;
                    // KeysRemainingCount is computed from the rows built on this line.
                    KeyInfoItemCollection = GetKeyInfoItemCollection();
                    KeysRemainingCount = GetKeysRemainingCount();
                    UpdateActionOptionComboBox();
                    UpdateDelayOptionComboBox();
                }
                else
                {
                    //Deselect macros in list box
                    ListBoxSelectionChangedCommand = null;
                    foreach (var macroItem in ActiveMacroCollection)
                    {
                        if (macroItem.IsSelected)
                        {
                            macroItem.IsSelected = false;
                        }
                        // Matches by display name, so every macro row that lists this key loses
                        // that entry.
                        var itemFound = macroItem.KeyAssignedItemCollection.Where(x => x.MenuData == CurrentKeyAssignedItem.MenuData).FirstOrDefault();
                        if (itemFound != null)
                        {
                            // Stop to show remapping key name on this key.
                            macroItem.KeyAssignedItemCollection.Remove(itemFound);
                            //refresh enabled of all item by order, make sure display xxx and xx only.
                            for (int i = 0; i < macroItem.KeyAssignedItemCollection.Count; i++)
                            {
                                // Every entry except the last gets MenuEnabled true; for example,
                                // removing B from [A, B, C] leaves [A, C] with A true and C false.
                                macroItem.KeyAssignedItemCollection[i].MenuEnabled = (i == macroItem.KeyAssignedItemCollection.Count - 1) ? false : true;
                            }
                        }
                    }
                    SelectedMacro = null;
                    ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                }
            }
            
        }

        /// <summary>
        /// Rebuilds the macro rows from the model, then the key rows, the budget and both combo
        /// boxes from SelectedMacro, which is not reset here and may still point at a row from the
        /// previous collection.
        /// </summary>
        public override void ReloadMacroData()
        {
            ActiveMacroCollection = GetActiveMacroItem();
            KeyInfoItemCollection = GetKeyInfoItemCollection();
            KeysRemainingCount = GetKeysRemainingCount();
            UpdateActionOptionComboBox();
            UpdateDelayOptionComboBox();
        }

        /// <summary>
        /// Wraps each KEY_COMBINATION macro of the model in an ActiveMacroItem; each MacroItem
        /// passes through Utility.DeepClone first, and the wrapper gets its commands and linked key
        /// names from CreateNewActiveMacroItem.
        /// </summary>
        public ObservableCollection<ActiveMacroItem> GetActiveMacroItem()
        {
            var tmp = Model.MacroList.Where(x => x.TYPE == MacroItemType.KEY_COMBINATION);
            ObservableCollection<ActiveMacroItem> activeMacroCollection = new ObservableCollection<ActiveMacroItem>();
            foreach (var item in tmp)
            {
                ActiveMacroItem activeMacroItem = CreateNewActiveMacroItem(Utility.DeepClone(item));
                activeMacroCollection.Add(activeMacroItem);
            }
            return activeMacroCollection;
        }

        /// <summary>
        /// Appends one recorded event after first giving the preceding event its delay. Recorded
        /// uses the time since TimeStamp, Fixed uses GlobalDelayTime and No uses 0, while the raw
        /// elapsed time always goes into OriginMacroDelayMS so Recorded can be restored later.
        /// Example under Recorded: A down at 1000 ms on an empty list only sets TimeStamp; A up at
        /// 1120 ms writes 120 onto the A-down row and becomes that row's key-up sub row.
        /// </summary>
        public void SetInputKeyToKeyInfoItemCollection(MacroActionType macroActionType, int newTimeStamp)
        {
            if (TempKeyInfoItem != null)
            {
                int macroDelayMS = 0;
                // Raw elapsed time, kept whatever DelayOption is selected.
                int originTimeStampDiff = newTimeStamp - TimeStamp;
                switch (DelayOption)
                {
                    case DelayOptionType.Recorded:
                        macroDelayMS = newTimeStamp - TimeStamp;
                        break;
                    case DelayOptionType.Fixed:
                        // Converted on every event; the GlobalDelayTime setter keeps the text
                        // within 0–99999.
                        macroDelayMS = Convert.ToInt32(GlobalDelayTime);
                        break;
                    case DelayOptionType.No:
                        macroDelayMS = 0;
                        break;
                }
                if (KeyInfoItemCollection.Count > 0)
                {
                    // The previous row is removed and added back after its delay is set, so the
                    // collection raises change notifications for it; if that row already holds a
                    // key-up sub row, the delay goes on the sub row because it is the later event.
                    var lastItem = KeyInfoItemCollection.Last();
                    KeyInfoItemCollection.Remove(lastItem);
                    if (lastItem.IsSubItemEnable)
                    {
                        lastItem.SubKeyInfoItem.MacroDelayMS = macroDelayMS.ToString();
                        lastItem.SubKeyInfoItem.IsDelayTimeReady = true;
                        lastItem.SubKeyInfoItem.OriginMacroDelayMS = originTimeStampDiff.ToString();
                    }
                    else
                    {
                        lastItem.MacroDelayMS = macroDelayMS.ToString();
                        lastItem.IsDelayTimeReady = true;
                        lastItem.OriginMacroDelayMS = originTimeStampDiff.ToString();
                    }
                    KeyInfoItemCollection.Add(lastItem);
                    TimeStamp = newTimeStamp;
                }
                else
                {
                    // First event on an empty list: no earlier row can carry a delay, so only the
                    // reference time is set.
                    TimeStamp = newTimeStamp;
                }
                if(macroActionType == MacroActionType.KeyDown)
                {
                    KeyInfoItemCollection.Add(TempKeyInfoItem);
                }
                else
                {
                    var lastKeyInfoItem = KeyInfoItemCollection.Last();
                    // A key-up that directly follows the key-down of the same key is folded into
                    // that row as its sub row instead of becoming a row of its own.
                    if (lastKeyInfoItem.KeyName == TempKeyInfoItem.KeyName && lastKeyInfoItem.IsKeyDown)
                    {
                        var tempLastKeyInfoItem = KeyInfoItemCollection.Last();
                        KeyInfoItemCollection.Remove(tempLastKeyInfoItem);
                        tempLastKeyInfoItem.IsSubItemEnable = true;
                        tempLastKeyInfoItem.SubKeyInfoItem = TempKeyInfoItem;
                        KeyInfoItemCollection.Add(tempLastKeyInfoItem);
                    }
                    else
                    {
                        // Otherwise the key-up becomes its own row and takes the KeyInfoID of the
                        // latest row with the same key name, which lets OnChecked select the
                        // separated down and up rows together and lets KeyInfoDelButtonClick pair
                        // them again later.
                        for(int i = KeyInfoItemCollection.Count - 1; i >= 0; i--)
                        {
                            if(KeyInfoItemCollection[i].KeyName == TempKeyInfoItem.KeyName)
                            {
                                TempKeyInfoItem.KeyInfoID = KeyInfoItemCollection[i].KeyInfoID;
                                break;
                            }
                        }
                        KeyInfoItemCollection.Add(TempKeyInfoItem);
                    }
                }
            }
        }

        /// <summary>
        /// Milliseconds since DateTimeInput, rounded to the nearest int by Convert.ToInt32.
        /// </summary>
        private int DateTimeToTimeStamp()
        {
            return Convert.ToInt32((DateTime.Now - DateTimeInput).TotalMilliseconds);
        }

        /// <summary>
        /// Wraps a MacroItem in a row with its duplicate, edit, delete and rename commands, then
        /// lists the names of the keys that LinkTable maps to this MacroId. At most three names are
        /// kept, because a fourth link drops the oldest: links K1 to K4 end as [K2, K3, K4]. After
        /// each addition every name except the last gets MenuEnabled true.
        /// </summary>
        private ActiveMacroItem CreateNewActiveMacroItem(MacroItem macroItem)
        {
            ActiveMacroItem activeMacroItem = new ActiveMacroItem(macroItem);
            activeMacroItem.DuplicateClickCommand = new DelegateCommand<object>(DuplicateButton_Click);
            activeMacroItem.EditClickCommand = new DelegateCommand<object>(EditButton_Click);
            activeMacroItem.DeleteItemClickCommand = new DelegateCommand<object>(DeleteItemButton_Click);
            activeMacroItem.TextboxEnterKeyCommand = new DelegateCommand<object>(TextboxEnterKey);
            activeMacroItem.TextboxLostFocusCommand = new DelegateCommand<object>(TextboxLostFocus);


            // LinkTable is keyed by virtual-key code; the same code as a string indexes MacroTable
            // for the display name.
            var link = Model.LinkTable.Where(x => x.Value.MacroId == macroItem.MacroId);

            foreach (KeyValuePair<int, MacroItem> kvp in link)
            {
                if (activeMacroItem.KeyAssignedItemCollection.Count < 3)
                {
                    AppliedKeyItem appliedKeyItem = new AppliedKeyItem();
                    appliedKeyItem.MenuData = Model.MacroTable[kvp.Key.ToString()].Name;
                    activeMacroItem.KeyAssignedItemCollection.Add(appliedKeyItem);
                }
                else
                {
                    AppliedKeyItem appliedKeyItem = new AppliedKeyItem();
                    appliedKeyItem.MenuData = Model.MacroTable[kvp.Key.ToString()].Name;
                    activeMacroItem.KeyAssignedItemCollection.RemoveAt(0);
                    activeMacroItem.KeyAssignedItemCollection.Add(appliedKeyItem);
                }
                //refresh enabled of all item by order, make sure display xxx and xx only.
                for (int i = 0; i < activeMacroItem.KeyAssignedItemCollection.Count; i++)
                {
                    activeMacroItem.KeyAssignedItemCollection[i].MenuEnabled = (i == activeMacroItem.KeyAssignedItemCollection.Count - 1) ? false : true;
                }
            }
            return activeMacroItem;
        }

        /// <summary>
        /// Add and Del touch only the macro passed in and return. Any other type, in practice Save,
        /// first removes every macro queued in NeedDelActiveMacroItemList and then saves every
        /// macro currently in ActiveMacroCollection, whether or not it changed.
        /// </summary>
        private void SyncModelMacroList(SyncMacroItemType type, MacroItem newMacroItem = null)
        {
            if (type == SyncMacroItemType.Add)
            {
                Model.SaveMacro(newMacroItem);
                return;
            }
            if (type == SyncMacroItemType.Del)
            {
                Model.RemoveMacro(newMacroItem);
                return;
            }
            foreach (var item in NeedDelActiveMacroItemList)
            {
                Model.RemoveMacro(item.MacroItem);
                Task.Delay(50);
            }
            foreach (var item in ActiveMacroCollection)
            {
                //add item
                Model.SaveMacro(item.MacroItem);
                Task.Delay(50);
            }
        }

        /// <summary>
        /// Show the info of input keys.
        /// </summary>
        private ObservableCollection<KeyInfoItem> GetKeyInfoItemCollection()
        {
            // Turns SelectedMacro's actions into rows and shows the recording UI, or returns an
            // empty list and hides the UI when nothing is selected. Two sources are walked with
            // one index: MacroItem.Actions supplies the codes and the delays shown now, and the
            // list parsed from ActionStringOrigin supplies the recorded delays. Both must hold
            // their actions at the same positions, which
            // ConvertKeyInfoItemCollectionToActionString ensures by writing the same tokens to
            // both strings.
            ObservableCollection<KeyInfoItem> keyInfoItemCollection = new ObservableCollection<KeyInfoItem>();
            if (SelectedMacro != null)
            {
                IsShowRecordUI = true;
                List<MacroAction> macroActions = new List<MacroAction>();
                // Empty pieces, such as the one after the trailing ';', are skipped.
                var actionStrings = SelectedMacro.MacroItem.ActionStringOrigin.Split(';');
                foreach(var actionString in actionStrings)
                {
                    if (!string.IsNullOrEmpty(actionString))
                    {
                        MacroAction macroAction = new MacroAction(actionString);
                        macroActions.Add(macroAction);
                    }
                }
                // The index also advances inside the loop whenever a Delay or a folded key-up is
                // consumed. Example: Actions [down v, Delay 135, up v, Delay 235, down w] give a
                // row for v with delay 100 and a sub row with delay 200, then a row for w.
                for (int i = 0; i < SelectedMacro.MacroItem.Actions.Count; i++)
                {
                    var action = SelectedMacro.MacroItem.Actions[i];
                    // Actions that are neither KeyDown nor KeyUP, such as a Delay not directly
                    // after a key event, add no row.
                    if (action.MacroType == MacroActionType.KeyDown)
                    {
                        KeyInfoItem keyInfoItem = CreateKeyInfoItem(action.StrVkCode);
                        if(i + 1 < SelectedMacro.MacroItem.Actions.Count)
                        {
                            var item1 = SelectedMacro.MacroItem.Actions[i + 1];
                            var item2 = macroActions[i + 1];
                            //processing double delaytime
                            if (item1.MacroType == MacroActionType.Delay)
                            {
                                // Stored delays include _minimalDelayMs, so a stored 135 is shown
                                // as 100.
                                keyInfoItem.MacroDelayMS = (item1.DelayTimeMs - _minimalDelayMs).ToString();
                                keyInfoItem.IsDelayTimeReady = true;
                                keyInfoItem.OriginMacroDelayMS = (item2.DelayTimeMs - _minimalDelayMs).ToString();
                                ++i;
                            }
                        }
                        //processing sub key
                        if(i + 1< SelectedMacro.MacroItem.Actions.Count)
                        {
                            var action1 = SelectedMacro.MacroItem.Actions[i + 1];
                            // Only a key-up of the same code directly after the key-down, or after
                            // its delay, is folded into the row.
                            if(action1.MacroType == MacroActionType.KeyUP && action1.StrVkCode == action.StrVkCode)
                            {
                                keyInfoItem.IsSubItemEnable = true;
                                KeyInfoItem subKeyInfoItem = CreateKeyInfoItem(action1.StrVkCode, false);
                                ++i;
                                if (i + 1 < SelectedMacro.MacroItem.Actions.Count)
                                {
                                    var item3 = SelectedMacro.MacroItem.Actions[i + 1];
                                    var item4 = macroActions[i + 1];
                                    //processing double delaytime
                                    if (item3.MacroType == MacroActionType.Delay)
                                    {
                                        subKeyInfoItem.MacroDelayMS = (item3.DelayTimeMs - _minimalDelayMs).ToString();
                                        subKeyInfoItem.IsDelayTimeReady = true;
                                        subKeyInfoItem.OriginMacroDelayMS = (item4.DelayTimeMs - _minimalDelayMs).ToString();
                                        ++i;
                                    }
                                }
                                keyInfoItem.SubKeyInfoItem = subKeyInfoItem;
                                keyInfoItemCollection.Add(keyInfoItem);
                            }
                            else
                            {
                                keyInfoItemCollection.Add(keyInfoItem);
                            }
                        }
                        else
                        {
                            // A key-down that is the last action takes the KeyInfoID of the latest
                            // earlier row with the same key name; key-downs followed by any action
                            // are added without that lookup.
                            for (int j = keyInfoItemCollection.Count - 1; j >= 0; j--)
                            {
                                if (keyInfoItemCollection[j].KeyName == keyInfoItem.KeyName)
                                {
                                    keyInfoItem.KeyInfoID = keyInfoItemCollection[j].KeyInfoID;
                                    break;
                                }
                            }
                            keyInfoItemCollection.Add(keyInfoItem);
                        }
                    }
                    else if (action.MacroType == MacroActionType.KeyUP)
                    {
                        // A key-up that was not folded into its key-down becomes its own row with
                        // its own following delay, and it shares the KeyInfoID of the latest
                        // earlier row with the same key name.
                        KeyInfoItem keyInfoItem = CreateKeyInfoItem(action.StrVkCode, false);
                        if (i + 1 < SelectedMacro.MacroItem.Actions.Count)
                        {
                            var item1 = SelectedMacro.MacroItem.Actions[i + 1];
                            var item2 = macroActions[i + 1];
                            //processing double delaytime
                            if (item1.MacroType == MacroActionType.Delay)
                            {
                                keyInfoItem.MacroDelayMS = (item1.DelayTimeMs - _minimalDelayMs).ToString();
                                keyInfoItem.IsDelayTimeReady = true;
                                keyInfoItem.OriginMacroDelayMS = (item2.DelayTimeMs - _minimalDelayMs).ToString();
                                ++i;
                            }
                        }
                        for (int j = keyInfoItemCollection.Count - 1; j >= 0; j--)
                        {
                            if (keyInfoItemCollection[j].KeyName == keyInfoItem.KeyName)
                            {
                                keyInfoItem.KeyInfoID = keyInfoItemCollection[j].KeyInfoID;
                                break;
                            }
                        }
                        keyInfoItemCollection.Add(keyInfoItem);
                    }
                }
            }
            else
            {
                IsShowRecordUI = false;
            }
            // The last row never carries a trailing delay, matching what a recording leaves
            // behind.
            keyInfoItemCollection = CheckTheLastItem(keyInfoItemCollection);

            return keyInfoItemCollection;
        }

        /// <summary>
        /// Counts events, not rows: a row with a key-up sub row counts as two, so three rows with
        /// one sub row give 99 - 4 = "95". It reads KeyInfoItemCollection, so callers rebuild the
        /// rows first.
        /// </summary>
        private string GetKeysRemainingCount()
        {
            int keyInfoItemCount = 0;
            foreach(var item in KeyInfoItemCollection)
            {
                ++keyInfoItemCount;
                if (item.IsSubItemEnable)
                {
                    ++keyInfoItemCount;
                }
            }
            return (99 - keyInfoItemCount).ToString();
        }

        /// <summary>
        /// Maps the stored play mode onto the action combo box. Mode 1, or no selection, is
        /// PlayOnce at index 0; 2–999 is PlayN at index 1 with the count shown; 1000 is Repeat at
        /// index 2; 2000 is Toggle at index 3. Any other value, such as 0 or 1500, leaves the combo
        /// box and the repeat box as they were. MacroKeyButtonClick writes the same values back.
        /// </summary>
        private void UpdateActionOptionComboBox()
        {
            if (SelectedMacro == null || SelectedMacro.MacroItem.Mode == 1)
            {
                ActionOptionComboBox.MenuSelectedIndex = 0;
                IsShowRepeatTimes = false;
            }
            else if (SelectedMacro.MacroItem.Mode > 1 && SelectedMacro.MacroItem.Mode < 1000)
            {
                ActionOptionComboBox.MenuSelectedIndex = 1;
                IsShowRepeatTimes = true;
                // Goes through the RepeatTimes setter, so a stored count outside 2–999 is clamped.
                RepeatTimes = SelectedMacro.MacroItem.RepeatModeTimes.ToString();
            }
            else if (SelectedMacro.MacroItem.Mode == 1000)
            {
                ActionOptionComboBox.MenuSelectedIndex = 2;
                IsShowRepeatTimes = false;
            }
            else if (SelectedMacro.MacroItem.Mode == 2000)
            {
                ActionOptionComboBox.MenuSelectedIndex = 3;
                IsShowRepeatTimes = false;
            }
        }

        /// <summary>
        /// Maps DelayMode 0, 1 and 2, or no selection, to Recorded, Fixed and No at indices 0 to 2;
        /// other values change nothing. Setting DelayOption also updates the enabled state of every
        /// current row, so this runs after the rows are rebuilt.
        /// </summary>
        private void UpdateDelayOptionComboBox()
        {
            if (SelectedMacro == null || SelectedMacro.MacroItem.DelayMode == 0)
            {
                DelayOptionComboBox.MenuSelectedIndex = 0;
                IsShowGlobalDelayTime = false;
                DelayOption = DelayOptionType.Recorded;
            }
            else if (SelectedMacro.MacroItem.DelayMode == 1)
            {
                DelayOptionComboBox.MenuSelectedIndex = 1;
                IsShowGlobalDelayTime = true;
                // Clamped to 0–99999 by the GlobalDelayTime setter.
                GlobalDelayTime = SelectedMacro.MacroItem.FixedDelayMS.ToString();
                DelayOption = DelayOptionType.Fixed;
            }
            else if (SelectedMacro.MacroItem.DelayMode == 2)
            {
                DelayOptionComboBox.MenuSelectedIndex = 2;
                IsShowGlobalDelayTime = false;
                DelayOption = DelayOptionType.No;
            }
        }

        /// <summary>
        /// Marks the final event as having no delay: the sub row if the last row has one, otherwise
        /// the row itself. The same collection instance is changed and returned, and an empty
        /// collection comes back unchanged.
        /// </summary>
        private ObservableCollection<KeyInfoItem> CheckTheLastItem(ObservableCollection<KeyInfoItem> keyInfoItems)
        {
            //12.11 bug#2944 TKU no running delaytime is the requirement
            if (keyInfoItems.Count > 0)
            {
                if (keyInfoItems[keyInfoItems.Count - 1].IsSubItemEnable)
                {
                    keyInfoItems[keyInfoItems.Count - 1].SubKeyInfoItem.IsDelayTimeReady = false;
                }
                else
                {
                    keyInfoItems[keyInfoItems.Count - 1].IsDelayTimeReady = false;
                }
            }
            return keyInfoItems;
        }

        /// <summary>
        /// Create a new KeyInfoItem.
        /// </summary>
        /// <param name="vkCode"></param>
        /// <param name="isKeyDown"></param>
        /// <returns></returns>
        private KeyInfoItem CreateKeyInfoItem(string vkCode, bool isKeyDown = true)
        {
            // Every row gets its own command instances bound to this view model's handlers, and
            // both Enter and lost focus in its delay box run TextboxEnterKey. The display name
            // comes from MacroTable by code, and the delay box is enabled unless DelayOption is
            // No. KeyInfoID is not set here.
            return new KeyInfoItem()
            {
                CheckedCommand = new DelegateCommand<object>(OnChecked),
                UncheckedCommand = new DelegateCommand<object>(OnUnchecked),
                MouseRightButtonUpCommand = new DelegateCommand<object>(OnMouseRightButtonUp),
                KeyInfoTextboxEnterKeyCommand = new DelegateCommand<object>(TextboxEnterKey),
                KeyInfoTextboxLostFocusCommand = new DelegateCommand<object>(TextboxEnterKey),
                IsKeyDown = isKeyDown,
                KeyName = ConvertVKCodeToName(vkCode),
                VKcode = vkCode,
                KeyInfoDelCommand = new DelegateCommand<object>(KeyInfoDelButtonClick),
                IsDelayTimeEnabled = DelayOption==DelayOptionType.No ? false : true
            };
        }

        /// <summary>
        /// Makes the list box re-read every row by clearing the collection and adding the same
        /// items back in order, with the selection command detached so the resulting selection
        /// events do nothing. Afterwards SelectedMacro is set to the first row whose IsSelected is
        /// true, or to null if none is. An empty collection is left alone.
        /// </summary>
        private void RefreshActiveMacroSelected()
        {
            if (ActiveMacroCollection.Count > 0)
            {
                ListBoxSelectionChangedCommand = null;
                int count = ActiveMacroCollection.Count;
                ActiveMacroItem[] array = new ActiveMacroItem[count];
                ActiveMacroCollection.CopyTo(array, 0);
                ActiveMacroCollection.Clear();
                for (int i = 0; i < count; i++)
                {
                    ActiveMacroCollection.Add(array[i]);
                }
                var selected = ActiveMacroCollection.Where(x => x.IsSelected).FirstOrDefault();
                if (selected != SelectedMacro)
                {
                    SelectedMacro = selected;
                }
                ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
            }
        }

        /// <summary>
        /// Re-selects the macro linked to the current key after an edit is kept or cancelled. The
        /// break leaves only the inner loop, so the last macro listing the key's name wins; other
        /// rows' IsSelected flags are not cleared here. It does nothing without rows or without a
        /// current key.
        /// </summary>
        private void ReloadActiveMacroCollection()
        {
            if (ActiveMacroCollection.Count > 0)
            {
                if (CurrentKeyAssignedItem != null)
                {
                    ListBoxSelectionChangedCommand = null;
                    SelectedMacro = null;
                    ActiveMacroItem activeMacroItem = null;
                    foreach (var macroItem in ActiveMacroCollection)
                    {
                        //find the key selected, and select it in list box
                        foreach (var menuItem in macroItem.KeyAssignedItemCollection)
                        {
                            if (menuItem.MenuData == Model.MacroTable[CurrentKeyAssignedItem.VKeyCode.ToString()].Name)
                            {
                                activeMacroItem = macroItem;
                                break;
                            }
                        }
                    }
                    if (activeMacroItem != null)
                    {
                        activeMacroItem.IsSelected = true;
                        SelectedMacro = activeMacroItem;
                    }
                    //then rebing the command anyway
                    ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                }
            }
        }

        /// <summary>
        /// Init setting of the delayOption.
        /// </summary>
        /// <returns></returns>
        public ComboBoxMenuItem GetDelayOptionComboBox()
        {
            // Item order fixes the indices that UpdateDelayOptionComboBox selects: 0 Recorded, 1
            // Fixed, 2 No. MenuData holds the enum name, which DelayOptionComboBoxChange and both
            // save paths compare as strings.
            ObservableCollection<IMenuItem> delayOptionMenuItems = new ObservableCollection<IMenuItem>();
            delayOptionMenuItems.Add(new MenuItem() { MenuName = Resources.Text_MultiKey_RecordOption_1, MenuData = DelayOptionType.Recorded.ToString() });
            delayOptionMenuItems.Add(new MenuItem() { MenuName = Resources.Text_MultiKey_RecordOption_2, MenuData = DelayOptionType.Fixed.ToString() });
            delayOptionMenuItems.Add(new MenuItem() { MenuName = Resources.Text_MultiKey_RecordOption_3, MenuData = DelayOptionType.No.ToString() });

            // MenuVisibility starts false, and DelayOptionComboBoxChange ignores selection changes
            // while it is false.
            return new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle4"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle4"] as Style,
                MenuSelectionChangedCommand = DelayOptionComboBoxSelectedChangeCommand,
                MenuVisibility = false,
                MenuItemsSource = delayOptionMenuItems,
                AutomationPropertyName = "DelayOptionComboBox",
                MenuSelectedIndex = 0,
            };

            
        }

        /// <summary>
        /// Init setting of the actionOption.
        /// </summary>
        /// <returns></returns>
        public ComboBoxMenuItem GetActionOptionComboBox()
        {
            // Item order must match the indices 0 to 3 in UpdateActionOptionComboBox; on save, any
            // MenuData other than the first three is written as Toggle, Mode 2000.
            ObservableCollection<IMenuItem> resultMenuItems = new ObservableCollection<IMenuItem>();
            resultMenuItems.Add(new MenuItem() { MenuName = Resources.Text_MultiKey_PlayOption_PlayOnce, MenuData = ActionOptionType.PlayOnce.ToString() });
            resultMenuItems.Add(new MenuItem() { MenuName = Resources.Text_MultiKey_PlayOption_PlayNTimes, MenuData = ActionOptionType.PlayN.ToString() });
            resultMenuItems.Add(new MenuItem() { MenuName = Resources.Text_MultiKey_PlayOption_PlayWhilePress, MenuData = ActionOptionType.Repeat.ToString() });
            resultMenuItems.Add(new MenuItem() { MenuName = Resources.Text_MultiKey_PlayOption_OnOfftoggle, MenuData = ActionOptionType.Toggle.ToString() });

            return new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle4"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle4"] as Style,
                MenuSelectionChangedCommand = ActionOptionComboBoxSelectedChangeCommand,
                MenuVisibility = false,
                MenuItemsSource = resultMenuItems,
                AutomationPropertyName = "ActionOptionComboBox",
                MenuSelectedIndex = 0,
            };
        }

        /// <summary>
        /// Convert vkCode to keyName.
        /// </summary>
        /// <param name="vkCode"></param>
        /// <returns></returns>
        private string ConvertVKCodeToName(string vkCode)
        {
            // Looks the code up as a string key in MacroTable and returns the Name of the
            // Utility.DeepClone result.
            var clonedTmpData = Utility.DeepClone(Model.MacroTable[vkCode]);
            return clonedTmpData.Name;
        }

        private Dictionary<string, string> ConvertKeyInfoItemCollectionToActionString()
        {
            // Builds two strings with the same token layout. Each event is its code followed by
            // "+;" or "-;", and a ready delay adds (delay + _minimalDelayMs) followed by "~;".
            // actionString uses the delays shown now and originActionString the recorded ones.
            // Example: a row for code 65 (down, shown 100, recorded 120) with a key-up sub row and
            // no delay gives "65+;135~;65-;" and "65+;155~;65-;". No rows give two empty strings.
            Dictionary<string, string> output = new Dictionary<string, string>();
            string actionString = string.Empty;
            string origin = string.Empty;
            if (KeyInfoItemCollection.Count > 0)
            {
                foreach (var item in KeyInfoItemCollection)
                {
                    actionString += item.VKcode;
                    origin += item.VKcode;
                    if (item.IsKeyDown)
                    {
                        actionString += "+;";
                        origin += "+;";
                    }
                    else
                    {
                        actionString += "-;";
                        origin += "+;";
                    }
                    if (item.IsDelayTimeReady)
                    {
                        // Delays are shifted up by _minimalDelayMs here so
                        // GetKeyInfoItemCollection can subtract the same amount on load.
                        actionString += (Convert.ToInt32(item.MacroDelayMS) + _minimalDelayMs).ToString() + "~;";
                        origin += (Convert.ToInt32(item.OriginMacroDelayMS) + _minimalDelayMs).ToString() + "~;";
                    }
                    if (item.IsSubItemEnable)
                    {
                        actionString += item.SubKeyInfoItem.VKcode;
                        origin += item.SubKeyInfoItem.VKcode;
                        if (item.SubKeyInfoItem.IsKeyDown)
                        {
                            actionString += "+;";
                            origin += "+;";
                        }
                        else
                        {
                            actionString += "-;";
                            origin += "-;";
                        }
                        if (item.SubKeyInfoItem.IsDelayTimeReady)
                        {
                            actionString += (Convert.ToInt32(item.SubKeyInfoItem.MacroDelayMS) + _minimalDelayMs).ToString() + "~;";
                            origin += (Convert.ToInt32(item.SubKeyInfoItem.OriginMacroDelayMS) + _minimalDelayMs).ToString() + "~;";
                        }
                    }

                }
            }
            // Callers read the two results by these keys.
            output.Add("actionString", actionString);
            output.Add("originActionString", origin);
            return output;
        }

        /// <summary>
        /// InitConfirmDialogVM.
        /// </summary>
        private ConfirmDialogControlViewModel InitConfirmDialogVM()
        {
            // All four buttons, including close, share ConfirmDialogButtonClickCommand. The left
            // button is Save, the centre one Don't Save and the right one Cancel, and the dialog
            // body is a single text item with the unsaved-changes description.
            ConfirmDialogControlViewModel tmpConfirmDialogControlViewModel = new ConfirmDialogControlViewModel()
            {
                TitleText = Resources.Text_UnsavedChanges,
                LeftButtonText = Resources.Text_Dialog_SAVE,
                CenterButtonText = Resources.Text_Dialog_DONTSAVE,
                RightButtonText = Resources.Text_Dialog_CANCEL,
                LeftButtonClickCommand = ConfirmDialogButtonClickCommand,
                CenterButtonClickCommand = ConfirmDialogButtonClickCommand,
                RightButtonClickCommand = ConfirmDialogButtonClickCommand,
                CloseButtonClickCommand = ConfirmDialogButtonClickCommand,
                Layout3Button = true
            };
            ObservableCollection<MenuItem> tmpConfirmDialogContentCollection = new ObservableCollection<MenuItem>();
            MenuItem tmpMacroRecordingSelectedMenuItem = new MenuItem()
            {
                MenuData = Resources.Text_UnsavedChanges_Description,
                MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style
            };
            tmpConfirmDialogContentCollection.Add(tmpMacroRecordingSelectedMenuItem);

            tmpConfirmDialogControlViewModel.ConfirmDialogContentCollection = tmpConfirmDialogContentCollection;

            return tmpConfirmDialogControlViewModel;
        }

        /// <summary>
        /// Ends an editing session. A running recording is stopped first so the hook adds nothing
        /// more; then unsaved edits are cancelled, which rebuilds the rows from SelectedMacro and
        /// sets IsSaved. Nothing is written to the model here.
        /// </summary>
        private void Dispose()
        {
            if (IsRecording)
            {
                RecordButtonClick(RecordButtonType.Stop.ToString());
            }
            if (!IsSaved)
            {
                MacroKeyButtonClick(MacroKeyButtonType.Cancel.ToString());
            }
        }

        /// <summary>
        /// Reloads all data from the model, then re-applies the current key selection, which
        /// selects the macro linked to that key again.
        /// </summary>
        public override void DeleteKey()
        {
            ReloadMacroData();
            KeySelectionChangeHandler(CurrentKeyAssignedItem);
        }

        /// <summary>
        /// CreateNewMacro.
        /// </summary>
        private void CreateNewMacro()
        {
            // Creates a KEY_COMBINATION macro with an empty action string and a new Guid as
            // MacroId, adds its row and saves it to the model at once; no LinkTable entry has that
            // id yet, so its key list starts empty.
            OMENEventSource.Log.Info("CreateNewMacro");
            MacroItem macroItem = new MacroItem("") { Name = Resources.Text_Macro_NewMacro, MacroId = Guid.NewGuid().ToString(), TYPE = MacroItemType.KEY_COMBINATION};
            var newActiveMacroItem = CreateNewActiveMacroItem(macroItem);
            ActiveMacroCollection.Add(newActiveMacroItem);
            SyncModelMacroList(SyncMacroItemType.Add, newActiveMacroItem.MacroItem);
            KeyboardRemapAnalytics.ButtonClickAnalytics(KeyboardRemapAnalytics.ButtonHitLabel.CreateNewMacro);
        }
        private void DuplicateButton_Click(object obj)
        {
            // The clicked ListBoxItem is the parameter and its DataContext is the row. The copy is
            // made from the model's MacroList entry, not from the row, so unsaved edits are not
            // duplicated. It gets a new Guid, a "Copy-" name prefix and no linked keys, since
            // links are looked up by the new id, and it is saved at once. If the model has no
            // macro with the row's id, nothing happens.
            var listBoxItem = obj as ListBoxItem;
            ActiveMacroItem tmpActiveMacroItem = listBoxItem.DataContext as ActiveMacroItem;
            OMENEventSource.Log.Info("DuplicateButton_Click");
            var macroItem = Utility.DeepClone(Model.MacroList.Where(x => x.MacroId == tmpActiveMacroItem.MacroItem.MacroId).FirstOrDefault());
            if (macroItem != null)
            {
                macroItem.MacroId = Guid.NewGuid().ToString();
                var activeMacroItem = CreateNewActiveMacroItem(macroItem);
                activeMacroItem.MacroItem.Name = "Copy-" + activeMacroItem.MacroItem.Name;
                ActiveMacroCollection.Add(activeMacroItem);
                SyncModelMacroList(SyncMacroItemType.Add, activeMacroItem.MacroItem);
            }
        }
        private void EditButton_Click(object obj)
        {
            // Selects the clicked row with the selection command detached, then runs
            // ListBoxSelectionChanged itself if the selection actually moved, which may open the
            // unsaved-changes dialog. The row is then put into rename mode, and its TextBox is
            // focused with the caret after the last character.
            var listBoxItem = obj as ListBoxItem;
            ActiveMacroItem tmpActiveMacroItem = listBoxItem.DataContext as ActiveMacroItem;
            OMENEventSource.Log.Info("EditButton_Click");
            ListBoxSelectionChangedCommand = null;
            SelectedMacro = tmpActiveMacroItem;
            ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
            if (SelectedMacro != OldSelectedMacro)
            {
                ListBoxSelectionChanged(tmpActiveMacroItem);
            }
            SelectedMacro.IsEditable = true;
            SelectedMacro.IsSelected = true;
            var tmpItemTextbox = listBoxItem.FindVisualChildren<System.Windows.Controls.TextBox>().FirstOrDefault();
            if (tmpItemTextbox != null)
            {
                tmpItemTextbox.CaretIndex = tmpItemTextbox.Text.Length;
                FocusManager.SetFocusedElement(listBoxItem, tmpItemTextbox);
            }
        }
        private void DeleteItemButton_Click(object obj)
        {
            // Accepts the row itself or the ListBoxItem holding it, told apart by type name. The
            // row is queued in NeedDelActiveMacroItemList, removed from the list and removed from
            // the model at once; KeySelectionChangeHandler then re-selects for the current key,
            // and UIState.Done is published.
            OMENEventSource.Log.Info("DeleteItemButton_Click");
            ActiveMacroItem tmpActiveMacroItem = null;
            if (obj.GetType().Name == "ActiveMacroItem")
            {
                tmpActiveMacroItem = obj as ActiveMacroItem;
            }
            else
            {
                tmpActiveMacroItem = (obj as ListBoxItem).DataContext as ActiveMacroItem;
            }
            if (tmpActiveMacroItem != null)
            {
                ListBoxSelectionChangedCommand = null;//watch out here
                SelectedMacro = tmpActiveMacroItem;
                ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                bool isCurrentMacro = false;
                if (SelectedMacro.MacroItem.MacroId == tmpActiveMacroItem.MacroItem.MacroId)
                {
                    isCurrentMacro = true;
                }
                NeedDelActiveMacroItemList.Add(tmpActiveMacroItem);
                // Delete on UI
                ActiveMacroCollection.Remove(tmpActiveMacroItem);

                if (isCurrentMacro)
                {
                    IsShowRecordUI = false;
                }
                SyncModelMacroList(SyncMacroItemType.Del, tmpActiveMacroItem.MacroItem);
                KeySelectionChangeHandler(CurrentKeyAssignedItem);
                //trigger this event for underlying view (desk layout) to refresh, make remain key count right,pay attention to its mvvm viewmode's command binding place
                OmenPubSubEventBase<KeySelectEvents<UIState>, UIState>.Instance.Publish(UIState.Done);
            }
        }
        /// <summary>
        /// Commits a text edit; the sender's type and Tag decide what it changes. A TextBox tagged
        /// Global sets the fixed delay and copies it into every row and sub row. Tagged KeyInfo, it
        /// sets that row's delay; with any other tag it sets the delay of the row's key-up sub row,
        /// the row being found through the enclosing CheckBox's DataContext. A ListBoxItem ends a
        /// macro rename and saves it. OriginMacroDelayMS is never changed here, so Recorded mode
        /// can still restore the recorded delays.
        /// </summary>
        private void TextboxEnterKey(object obj)
        {
            if (obj.GetType() == typeof(TextBox))
            {
                OMENEventSource.Log.Info("TextboxEnterKey TextBox");
                // Every TextBox commit marks the editor unsaved, even if the value did not change.
                IsSaved = false;
                var tmpTextbox = obj as TextBox;
                if (tmpTextbox.Tag.ToString() == TextboxType.Global.ToString())
                {
                    // The backing field is set to "-1" first so that the assignment below differs
                    // from the stored value even when the same number is entered again; the setter
                    // then clamps the typed text.
                    _globalDelayTime = "-1";
                    GlobalDelayTime = tmpTextbox.Text;
                    Keyboard.ClearFocus();
                    var keyInfoItemCopy = KeyInfoItemCollection.ToList();
                    foreach (var keyInfoItem in keyInfoItemCopy)
                    {
                        keyInfoItem.MacroDelayMS = GlobalDelayTime;
                        if (keyInfoItem.IsSubItemEnable)
                        {
                            keyInfoItem.SubKeyInfoItem.MacroDelayMS = GlobalDelayTime;
                        }
                    }
                }
                else
                {
                    if (tmpTextbox.Tag.ToString() == TextboxType.KeyInfo.ToString())
                    {
                        var checkBox = tmpTextbox.GetVisualParent<System.Windows.Controls.CheckBox>();
                        var keyInfoItem = checkBox.DataContext as KeyInfoItem;
                        // Same "-1" step on the row's backing field before the typed delay is
                        // assigned.
                        keyInfoItem._macroDelayMS = "-1";
                        keyInfoItem.MacroDelayMS = tmpTextbox.Text;
                        Keyboard.ClearFocus();
                    }
                    else
                    {
                        var checkBox = tmpTextbox.GetVisualParent<System.Windows.Controls.CheckBox>();
                        var keyInfoItem = checkBox.DataContext as KeyInfoItem;
                        keyInfoItem.SubKeyInfoItem._macroDelayMS = "-1";
                        keyInfoItem.SubKeyInfoItem.MacroDelayMS = tmpTextbox.Text;
                        Keyboard.ClearFocus();
                    }
                }
            }
            else
            {
                if (obj.GetType() == typeof(System.Windows.Controls.ListBoxItem))
                {
                    var tmpListBoxItem = obj as System.Windows.Controls.ListBoxItem;
                    var tmpActiveMacroItem = (obj as ListBoxItem).DataContext as ActiveMacroItem;
                    OMENEventSource.Log.Info("TextboxEnterKey ListBoxItem");
                    tmpActiveMacroItem.IsEditable = false;
                    //Macro item can loss focus.
                    Keyboard.ClearFocus();
                    var tmpItemTextbox = tmpListBoxItem.FindVisualChildren<System.Windows.Controls.TextBox>().FirstOrDefault();
                    if (tmpItemTextbox != null)
                    {
                        // The name is written to the row flagged IsSelected, not necessarily the
                        // row that sent the event, and is then saved through the save path of
                        // MacroKeyButtonClick.
                        var tmpMacroItem = ActiveMacroCollection.Where(x => x.IsSelected).FirstOrDefault()?.MacroItem;
                        if (tmpMacroItem != null)
                        {
                            tmpMacroItem.Name = tmpItemTextbox.Text;
                            MacroKeyButtonClick(MacroKeyButtonType.Save.ToString());
                            OmenPubSubEventBase<KeySelectEvents<UIState>, UIState>.Instance.Publish(UIState.Done);//for keys rested count refreash
                        }
                    }
                }
            }
        }

        private void TextboxLostFocus(object obj)
        {
            // Same rename commit as the ListBoxItem branch of TextboxEnterKey, for when the rename
            // box loses focus; focus is also cleared within the ListBoxItem's focus scope.
            ListBoxItem tmpListBoxItem = obj as ListBoxItem;
            ActiveMacroItem tmpActiveMacroItem = tmpListBoxItem.DataContext as ActiveMacroItem;
            if (tmpActiveMacroItem != null)
            {
                OMENEventSource.Log.Info("TextboxLostFocus");
                tmpActiveMacroItem.IsEditable = false;
                FocusManager.SetFocusedElement(tmpListBoxItem, null);
                var tmpItemTextbox = tmpListBoxItem.FindVisualChildren<System.Windows.Controls.TextBox>().FirstOrDefault();
                if (tmpItemTextbox != null)
                {
                    var tmpMacroItem = ActiveMacroCollection.Where(x => x.IsSelected).FirstOrDefault()?.MacroItem;
                    if (tmpMacroItem != null)
                    {
                        tmpMacroItem.Name = tmpItemTextbox.Text;
                        MacroKeyButtonClick(MacroKeyButtonType.Save.ToString());
                        OmenPubSubEventBase<KeySelectEvents<UIState>, UIState>.Instance.Publish(UIState.Done);
                    }
                }
            }
        }

        /// <summary>
        /// Checking a row with no key-up sub row selects every row that shares its KeyInfoID, so a
        /// key-down and its separated key-up are selected, and later deleted, together. A row with
        /// a sub row already holds both events and is selected alone.
        /// </summary>
        private void OnChecked(object obj)
        {
            OMENEventSource.Log.Info("OnChecked");
            var item = (obj as System.Windows.Controls.CheckBox).DataContext as KeyInfoItem;
            if (item != null)
            {
                if (!item.IsSubItemEnable)
                {
                    string id = item.KeyInfoID;
                    foreach (var item1 in KeyInfoItemCollection)
                    {
                        if (item1.KeyInfoID == id)
                        {
                            item1.IsKeyInfoSelected = true;
                        }
                    }
                }
                else
                {
                    item.IsKeyInfoSelected = true;
                }
            }
        }

        /// <summary>
        /// Reverse of OnChecked, with the same KeyInfoID grouping.
        /// </summary>
        private void OnUnchecked(object obj)
        {
            OMENEventSource.Log.Info("OnUnchecked");
            var item = (obj as System.Windows.Controls.CheckBox).DataContext as KeyInfoItem;
            if (item != null)
            {
                if (!item.IsSubItemEnable)
                {
                    string id = item.KeyInfoID;
                    foreach (var item1 in KeyInfoItemCollection)
                    {
                        if (item1.KeyInfoID == id)
                        {
                            item1.IsKeyInfoSelected = false;
                        }
                    }
                }
                else
                {
                    item.IsKeyInfoSelected = false;
                }
            }
        }

        /// <summary>
        /// Right-click opens the delete popup only on a row that is already selected.
        /// </summary>
        private void OnMouseRightButtonUp(object obj)
        {
            OMENEventSource.Log.Info("OnMouseRightButtonUp");
            var item = (obj as System.Windows.Controls.CheckBox).DataContext as KeyInfoItem;
            if (item != null)
            {
                if (item.IsKeyInfoSelected)
                {
                    item.IsOpenDelPopup = true;
                }
            }
        }
        /// <summary>
        /// Programmatic text changes, such as UpdateActionOptionComboBox writing RepeatTimes,
        /// happen without keyboard focus and so do not mark the editor unsaved.
        /// </summary>
        private void OnTextChanged(object obj)
        {
            OMENEventSource.Log.Info("OnTextChanged");
            var item = obj as System.Windows.Controls.TextBox;
            if (item != null && item.IsKeyboardFocused)
			{
                IsSaved = false;
			}
        }
        /// <summary>
        /// Deletes every selected row, not only the clicked one, then pairs up the rows left
        /// behind: a key-down directly followed by a key-up with the same KeyInfoID becomes one row
        /// with that key-up as its sub row. Example: [X down (id 1), Y down (id 2), X up (id 1)]
        /// with Y selected becomes one X row with an X-up sub row. The trailing delay is then
        /// cleared and the budget recounted.
        /// </summary>
        private void KeyInfoDelButtonClick(object obj)
        {
            OMENEventSource.Log.Info("KeyInfoDelButtonClick");
            var tmpKeyItem = (obj as System.Windows.Controls.CheckBox).DataContext as KeyInfoItem;
            if (tmpKeyItem != null)
            {
                IsSaved = false;
                var selectedIdList = KeyInfoItemCollection.Where(x => x.IsKeyInfoSelected).ToList();
                foreach (var selectedId in selectedIdList)
                {
                    KeyInfoItemCollection.Remove(selectedId);
                }

                List<string> removedIds = new List<string>();
                for (int i = 0; i < KeyInfoItemCollection.Count - 1; i++)
                {
                    if (KeyInfoItemCollection[i].IsKeyDown && !KeyInfoItemCollection[i + 1].IsKeyDown && KeyInfoItemCollection[i].KeyInfoID == KeyInfoItemCollection[i + 1].KeyInfoID)
                    {
                        KeyInfoItemCollection[i].IsSubItemEnable = true;
                        KeyInfoItemCollection[i].SubKeyInfoItem = KeyInfoItemCollection[i + 1];
                        removedIds.Add(KeyInfoItemCollection[i + 1].KeyInfoID.ToString());
                    }
                }
                foreach(var item in KeyInfoItemCollection.ToList())
                {
                    // Removes every key-up row whose KeyInfoID was absorbed in the pass above,
                    // iterating a snapshot so removal is allowed.
                    if (removedIds.Contains(item.KeyInfoID) && !item.IsKeyDown)
                    {
                        KeyInfoItemCollection.Remove(item);
                    }
                }
                //Handling in the controller. If delete the last item, this key should be downed.
                KeyInfoItemCollection = CheckTheLastItem(KeyInfoItemCollection);

                KeysRemainingCount = GetKeysRemainingCount();
            }
        }

        private void ExpandedViewChecked(object obj)
        {
            // Only logs the event.
            OMENEventSource.Log.Info("ExpandedViewChecked");
        }

        /// <summary>
        /// Handles the editor buttons by MacroKeyButtonType name. Cancel rebuilds the rows, budget
        /// and combo boxes from SelectedMacro, stops recording and marks the editor saved. Keep
        /// selects the key's macro again, stops recording and leaves the editor unsaved. Both of
        /// these return early. Clear empties the rows and SelectedMacro's actions and then
        /// continues into the save path, which every other value, Save included, takes directly.
        /// </summary>
        private void MacroKeyButtonClick(object obj)
        {
            string str = obj as string;
            OMENEventSource.Log.Info("MacroKeyButtonClick");
            if (str == MacroKeyButtonType.Cancel.ToString())
            {
                ReloadActiveMacroCollection();
                // The rows are cleared in place before the property is replaced, so anything bound
                // to the old collection sees it emptied.
                KeyInfoItemCollection.Clear();
                KeyInfoItemCollection = new ObservableCollection<KeyInfoItem>();
                KeyInfoItemCollection = GetKeyInfoItemCollection();
                KeysRemainingCount = GetKeysRemainingCount();
                UpdateActionOptionComboBox();
                UpdateDelayOptionComboBox();
                if (IsRecording)
                {
                    RecordButtonClick(RecordButtonType.Stop.ToString());
                }
                IsSaved = true;
                KeyboardRemapAnalytics.ButtonClickAnalytics(KeyboardRemapAnalytics.ButtonHitLabel.ClearMacro);
                return;
            }
            else if (str == MacroKeyButtonType.Keep.ToString())
            {
                ReloadActiveMacroCollection();
                if (IsRecording)
                {
                    RecordButtonClick(RecordButtonType.Stop.ToString());
                }
                IsSaved = false;
                return;
            }
            else if (str == MacroKeyButtonType.Clear.ToString())
            {
                KeyInfoItemCollection.Clear();
                KeyInfoItemCollection = new ObservableCollection<KeyInfoItem>();
                KeysRemainingCount = "99";
                if (SelectedMacro != null)
                {
                    SelectedMacro.MacroItem.Actions.Clear();
                    SelectedMacro.MacroItem.Actions = new List<MacroAction>();
                }
                KeyboardRemapAnalytics.ButtonClickAnalytics(KeyboardRemapAnalytics.ButtonHitLabel.ClearMacro);
            }
            // Save path: every macro in LinkTable with the selected MacroId receives the name,
            // both action strings and the delay and play options from the combo boxes;
            // SelectedMacro must be non-null here.
            var link = Model.LinkTable.Where(x => x.Value.MacroId == SelectedMacro.MacroItem.MacroId);
            if(link != null)
            {
                var actions = ConvertKeyInfoItemCollectionToActionString();
                foreach (var menuItem in link)
                {
                    if (SelectedMacro != null)
                    {
                        menuItem.Value.Name = SelectedMacro.MacroItem.Name;
                    }
                    menuItem.Value.ActionString = actions["actionString"];
                    // An empty action string yields an empty action list instead of being parsed.
                    if (string.IsNullOrEmpty(menuItem.Value.ActionString))
                    {
                        menuItem.Value.Actions = new List<MacroAction>();
                    }
                    else
                    {
                        menuItem.Value.ConvertToAction(menuItem.Value.ActionString);
                    }
                    menuItem.Value.ActionStringOrigin = actions["originActionString"];
                    // DelayMode is written as 2 for No, 1 for Fixed (with FixedDelayMS taken from
                    // GlobalDelayTime) and 0 otherwise; UpdateDelayOptionComboBox reads the same
                    // values back.
                    if (DelayOptionComboBox.MenuSelectedItem.MenuData == DelayOptionType.No.ToString())
                    {
                        menuItem.Value.DelayMode = 2;
                    }
                    else if (DelayOptionComboBox.MenuSelectedItem.MenuData == DelayOptionType.Fixed.ToString())
                    {
                        menuItem.Value.DelayMode = 1;
                        menuItem.Value.FixedDelayMS = Convert.ToInt32(GlobalDelayTime);
                    }
                    else
                    {
                        menuItem.Value.DelayMode = 0;
                    }
                    // Mode is written as 1 for PlayOnce, the repeat count (2–999) for PlayN, 1000
                    // for Repeat and 2000 for anything else, which is Toggle.
                    if (ActionOptionComboBox.MenuSelectedItem.MenuData == ActionOptionType.PlayOnce.ToString())
                    {
                        menuItem.Value.Mode = 1;
                    }
                    else if (ActionOptionComboBox.MenuSelectedItem.MenuData == ActionOptionType.PlayN.ToString())
                    {
                        menuItem.Value.Mode = Convert.ToInt32(RepeatTimes);
                        menuItem.Value.RepeatModeTimes = Convert.ToInt32(RepeatTimes);
                    }
                    else if (ActionOptionComboBox.MenuSelectedItem.MenuData == ActionOptionType.Repeat.ToString())
                    {
                        menuItem.Value.Mode = 1000;
                    }
                    else
                    {
                        menuItem.Value.Mode = 2000;
                    }
                }
            }
            // Then removes the queued deletions from the model and saves every macro row.
            SyncModelMacroList(SyncMacroItemType.Save);
            if (IsRecording)
            {
                RecordButtonClick(RecordButtonType.Stop.ToString());
            }
            IsSaved = true;
            KeyboardRemapAnalytics.ButtonClickAnalytics(KeyboardRemapAnalytics.ButtonHitLabel.SaveMacro);
        }

        /// <summary>
        /// Change to record mode.
        /// </summary>
        /// <param name="obj"></param>
        private void RecordButtonClick(object obj)
        {
            // Stop turns recording off, detaches both hook handlers and, if any event was
            // captured, clears the trailing delay of the last row. Any other value starts a fresh
            // recording, with the editor unsaved, no previous event, an empty row list and the
            // full budget of 99. TimeStamp is not reset, because the first event on an empty list
            // sets it.
            string str = obj as string;
            OMENEventSource.Log.Info("RecordButtonClick");
            if (str == RecordButtonType.Stop.ToString())
            {
                IsRecording = false;
                OmenHwndSourceHook.Instance.UnRegisterKeyDownEvent(KeyDownEventHandler);
                OmenHwndSourceHook.Instance.UnRegisterKeyUpEvent(KeyUpEventHandler);
                if (TempKeyInfoItem != null)
                {
                    KeyInfoItemCollection = CheckTheLastItem(KeyInfoItemCollection);
                }
            }
            else
            {
                StateManager.Instance.SetState(UIState.MakeMacros);
                IsRecording = true;
                IsSaved = false;
                TempKeyInfoItem = null;
                KeyInfoItemCollection.Clear();
                KeyInfoItemCollection = new ObservableCollection<KeyInfoItem>();
                KeysRemainingCount = "99";
                // Both handlers are detached before being attached again, so each start makes one
                // attach call per handler.
                OmenHwndSourceHook.Instance.UnRegisterKeyDownEvent(KeyDownEventHandler);
                OmenHwndSourceHook.Instance.UnRegisterKeyUpEvent(KeyUpEventHandler);
                OmenHwndSourceHook.Instance.RegisterKeyDownEvent(KeyDownEventHandler);
                OmenHwndSourceHook.Instance.RegisterKeyUpEvent(KeyUpEventHandler);
                KeyboardRemapAnalytics.ButtonClickAnalytics(KeyboardRemapAnalytics.ButtonHitLabel.RecordMacro);
            }
        }

        /// <summary>
        /// ConfirmDialogButton Click event.
        /// </summary>
        /// <param name="obj">Event object.</param>
        private void ConfirmDialogButtonClick(object obj)
        {
            // Answers the unsaved-changes dialog opened by ListBoxSelectionChanged. At that point
            // SelectedMacro is already the newly clicked macro and OldSelectedMacro is the one
            // being left. Left (Save) writes the current rows and options into the old macro's
            // row, marks the editor saved, loads the new selection and runs the save path. Center
            // (Don't Save) marks it saved and loads the new selection, dropping the edits. Right
            // (Cancel) and close restore the old selection with the command detached and keep the
            // edits unsaved.
            string str = obj as string;
            OMENEventSource.Log.Info("MultiKeyViewModel ConfirmDialogButtonClick");
            if (str == ConfirmDialogButtonType.Left.ToString())
            {
                var tmpActiveMacroItem = ActiveMacroCollection.Where(x => x.MacroItem.MacroId == OldSelectedMacro.MacroItem.MacroId).FirstOrDefault();
                
                if (tmpActiveMacroItem != null)
                {
                    // Both strings are built from the current rows, which still belong to the old
                    // macro at this point.
                    tmpActiveMacroItem.MacroItem.ActionString = ConvertKeyInfoItemCollectionToActionString()["actionString"];
                    tmpActiveMacroItem.MacroItem.ConvertToAction(tmpActiveMacroItem.MacroItem.ActionString);
                    tmpActiveMacroItem.MacroItem.ActionStringOrigin = ConvertKeyInfoItemCollectionToActionString()["originActionString"];
                    if (DelayOptionComboBox.MenuSelectedItem.MenuData == DelayOptionType.No.ToString())
                    {
                        tmpActiveMacroItem.MacroItem.DelayMode = 2;
                    }
                    else if (DelayOptionComboBox.MenuSelectedItem.MenuData == DelayOptionType.Fixed.ToString())
                    {
                        tmpActiveMacroItem.MacroItem.DelayMode = 1;
                        tmpActiveMacroItem.MacroItem.FixedDelayMS = Convert.ToInt32(GlobalDelayTime);
                    }
                    else
                    {
                        tmpActiveMacroItem.MacroItem.DelayMode = 0;
                    }
                    if (ActionOptionComboBox.MenuSelectedItem.MenuData == ActionOptionType.PlayOnce.ToString())
                    {
                        tmpActiveMacroItem.MacroItem.Mode = 1;
                    }
                    else if (ActionOptionComboBox.MenuSelectedItem.MenuData == ActionOptionType.PlayN.ToString())
                    {
                        tmpActiveMacroItem.MacroItem.Mode = Convert.ToInt32(RepeatTimes);
                        tmpActiveMacroItem.MacroItem.RepeatModeTimes = Convert.ToInt32(RepeatTimes);
                    }
                    else if (ActionOptionComboBox.MenuSelectedItem.MenuData == ActionOptionType.Repeat.ToString())
                    {
                        tmpActiveMacroItem.MacroItem.Mode = 1000;
                    }
                    else
                    {
                        tmpActiveMacroItem.MacroItem.Mode = 2000;
                    }
                }
                // IsSaved is set before ListBoxSelectionChanged runs; otherwise that call would
                // open the dialog again.
                IsSaved = true;
                ListBoxSelectionChanged(SelectedMacro);
                MacroKeyButtonClick(MacroKeyButtonType.Save.ToString());
            }
            else if (str == ConfirmDialogButtonType.Center.ToString())
            {
                IsSaved = true;
                ListBoxSelectionChanged(SelectedMacro);
            }
            else if (str == ConfirmDialogButtonType.Right.ToString())
            {
                ListBoxSelectionChangedCommand = null;
                SelectedMacro = OldSelectedMacro;
                ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                OldSelectedMacro = null;
                MacroKeyButtonClick(MacroKeyButtonType.Keep.ToString());
            }
            else
            {
                //close
                ListBoxSelectionChangedCommand = null;
                SelectedMacro = OldSelectedMacro;
                ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                OldSelectedMacro = null;
                MacroKeyButtonClick(MacroKeyButtonType.Keep.ToString());
            }
            // Every answer hides the dialog and lifts the block on key-selection events.
            ConfirmDialogVM.IsShowConfirmDialog = false;
            IsSelectionChanged = false;
        }

        /// <summary>
        /// ListBoxSelectionChanged.
        /// </summary>
        private void ListBoxSelectionChanged(object obj)
        {
            // Runs on a list box selection, or when called directly with a row; a null argument
            // does nothing. With unsaved edits it only opens the confirm dialog and returns,
            // leaving IsSelectionChanged true until the dialog is answered. Otherwise it loads the
            // selected macro's rows and options and, when a key is being edited, moves that key's
            // link to the selected macro.
            IsSelectionChanged = true;
            if (obj != null)
            {
                StateManager.Instance.SetState(UIState.ConfigureKey);
                OMENEventSource.Log.Info("ListBoxSelectionChanged");
                if (!IsSaved)
                {
                    ConfirmDialogVM.IsShowConfirmDialog = true;
                    return;
                }
                else
                {
                    // Loads from SelectedMacro; the argument is only checked for null.
                    KeyInfoItemCollection = GetKeyInfoItemCollection();
                    KeysRemainingCount = GetKeysRemainingCount();
                    UpdateActionOptionComboBox();
                    UpdateDelayOptionComboBox();
                    //when select Z, and it can change to Z0, A1 etc., should delete this z~z0,z1
                    //bug#2666
                    if (CurrentKeyAssignedItem != null)
                    {
                        // The key's name is first removed from every macro row, so it ends up
                        // listed only under the selected macro.
                        foreach (var item in ActiveMacroCollection.ToList())
                        {
                            foreach (var kaItem in item.KeyAssignedItemCollection.ToList())
                            {
                                if (kaItem.MenuData == Model.MacroTable[CurrentKeyAssignedItem.VKeyCode.ToString()].Name)
                                {
                                    item.KeyAssignedItemCollection.Remove(kaItem);
                                    break;
                                }
                            }
                            //refresh enabled of all item by order, make sure display xxx and xx only.
                            for (int i = 0; i < item.KeyAssignedItemCollection.Count; i++)
                            {
                                item.KeyAssignedItemCollection[i].MenuEnabled = (i == item.KeyAssignedItemCollection.Count - 1) ? false : true;
                            }
                        }
                        var newitem = ActiveMacroCollection.Where(x => x.MacroItem.MacroId == SelectedMacro.MacroItem.MacroId).FirstOrDefault();
                        if (newitem != null)
                        {
                            // If there are already 2 keys we move the first key out to link table when there name by the thrid key.
                            if (newitem.KeyAssignedItemCollection.Count < 3)
                            {
                                AppliedKeyItem appliedKeyItem = new AppliedKeyItem();
                                appliedKeyItem.MenuData = Model.MacroTable[CurrentKeyAssignedItem.VKeyCode.ToString()].Name;
                                newitem.KeyAssignedItemCollection.Add(appliedKeyItem);
                                //refresh enabled of all item by order, make sure display xxx and xx only.
                                for (int i = 0; i < newitem.KeyAssignedItemCollection.Count; i++)
                                {
                                    newitem.KeyAssignedItemCollection[i].MenuEnabled = (i == newitem.KeyAssignedItemCollection.Count - 1) ? false : true;
                                }
                            }
                            else
                            {
                                AppliedKeyItem appliedKeyItem = new AppliedKeyItem();
                                appliedKeyItem.MenuData = Model.MacroTable[CurrentKeyAssignedItem.VKeyCode.ToString()].Name;
                                // With three keys already listed, the oldest is dropped: its
                                // MacroList entry is found by display name, and its MacroId,
                                // parsed as an int, is passed as VKeyCode to Model.DeleteLink. The
                                // row is then refreshed and the over-assigned dialog is requested.
                                var firstkey = Model.MacroList.Where(x => x.Name == newitem.KeyAssignedItemCollection[0].MenuData.ToString()).FirstOrDefault();
                                Model.DeleteLink(new KeyAssignedItem() { VKeyCode = Convert.ToInt32(firstkey.MacroId.ToString()) });
                                newitem.KeyAssignedItemCollection.RemoveAt(0);
                                newitem.KeyAssignedItemCollection.Add(appliedKeyItem);
                                //refresh enabled of all item by order, make sure display xxx and xx only.
                                for (int i = 0; i < newitem.KeyAssignedItemCollection.Count; i++)
                                {
                                    newitem.KeyAssignedItemCollection[i].MenuEnabled = (i == newitem.KeyAssignedItemCollection.Count - 1) ? false : true;
                                }
                                RefreshActiveMacroSelected();
                                OmenPubSubEventBase<KeySelectEvents<UIState>, UIState>.Instance.Publish(UIState.Done);
                                OmenPubSubEventBase<KeySelectEvents<ShowDialogType>, ShowDialogType>.Instance.Publish(ShowDialogType.OverAssigned_Macro);
                            }
                            // Announces the macro that is now assigned to the key.
                            OmenPubSubEventBase<KeySelectEvents<MacroItem>, MacroItem>.Instance.Publish(SelectedMacro.MacroItem);
                        }
                    }
                }
            }
            IsSelectionChanged = false;
        }

        /// <summary>
        /// DelayOptionComboBoxChange.
        /// </summary>
        /// <param name="obj">Comboboxmenuitem object.</param>
        public void DelayOptionComboBoxChange(ComboBoxMenuItem obj)
        {
            // Ignored while the combo box's MenuVisibility is false, so only changes made while it
            // is shown mark the editor unsaved.
            if (!obj.MenuVisibility)
                return;

            IsSaved = false;
            // Recorded restores each row's recorded delay, Fixed writes GlobalDelayTime into every
            // row and No writes "0"; sub rows follow their row. Example: a row recorded at 120 ms
            // and shown as 300 under Fixed goes back to 120 under Recorded.
            if (obj.MenuSelectedItem.MenuData == DelayOptionType.Recorded.ToString())
            {
                DelayOption = DelayOptionType.Recorded;
                IsShowGlobalDelayTime = false;
                var keyInfoItemCopy = KeyInfoItemCollection.ToList();
                foreach (var keyInfoItem in keyInfoItemCopy)
                {
                    keyInfoItem.MacroDelayMS = keyInfoItem.OriginMacroDelayMS;
                    if (keyInfoItem.IsSubItemEnable)
                    {
                        keyInfoItem.SubKeyInfoItem.MacroDelayMS = keyInfoItem.SubKeyInfoItem.OriginMacroDelayMS;
                    }
                }
            }
            else if (obj.MenuSelectedItem.MenuData == DelayOptionType.Fixed.ToString())
            {
                DelayOption = DelayOptionType.Fixed;
                IsShowGlobalDelayTime = true;
                // GlobalDelayTime is empty only before its first assignment, which gives the
                // default of 300; otherwise the value comes from SelectedMacro's stored
                // FixedDelayMS, clamped to 0–99999 by the setter.
                if (GlobalDelayTime == string.Empty)
                {
                    GlobalDelayTime = "300";
                }
                else
                {
                    GlobalDelayTime = SelectedMacro.MacroItem.FixedDelayMS.ToString();
                }
                var keyInfoItemCopy = KeyInfoItemCollection.ToList();
                foreach (var keyInfoItem in keyInfoItemCopy)
                {
                    keyInfoItem.MacroDelayMS = GlobalDelayTime;
                    if (keyInfoItem.IsSubItemEnable)
                    {
                        keyInfoItem.SubKeyInfoItem.MacroDelayMS = GlobalDelayTime;
                    }
                }
            }
            else
            {
                DelayOption = DelayOptionType.No;
                IsShowGlobalDelayTime = false;
                var keyInfoItemCopy = KeyInfoItemCollection.ToList();
                foreach (var keyInfoItem in keyInfoItemCopy)
                {
                    keyInfoItem.MacroDelayMS = "0";
                    if (keyInfoItem.IsSubItemEnable)
                    {
                        keyInfoItem.SubKeyInfoItem.MacroDelayMS = "0";
                    }
                }
            }
        }

        /// <summary>
        /// ActionOptionComboBoxChange.
        /// </summary>
        /// <param name="obj">Comboboxmenuitem object.</param>
        public void ActionOptionComboBoxChange(ComboBoxMenuItem obj)
        {
            // Same MenuVisibility guard as the delay combo box. Only PlayN shows the repeat box;
            // the other three options hide it.
            if (!obj.MenuVisibility)
                return;

            IsSaved = false;
            if (obj.MenuSelectedItem.MenuData == ActionOptionType.PlayOnce.ToString())
            {
                IsShowRepeatTimes = false;
            }
            else if (obj.MenuSelectedItem.MenuData == ActionOptionType.PlayN.ToString())
            {
                IsShowRepeatTimes = true;
                // RepeatTimes starts as "2" and its setter never stores an empty string, so the
                // count comes from SelectedMacro's RepeatModeTimes, clamped to 2–999; a stored 0
                // shows as "2".
                if (RepeatTimes == string.Empty)
                {
                    RepeatTimes = "2";
                }
                else
                {
                    RepeatTimes = SelectedMacro.MacroItem.RepeatModeTimes.ToString();
                }
            }
            else if (obj.MenuSelectedItem.MenuData == ActionOptionType.Repeat.ToString())
            {
                IsShowRepeatTimes = false;
            }
            else
            {
                IsShowRepeatTimes = false;
            }
        }

        /// <summary>
        /// ClearAllClick.
        /// </summary>
        public void ClearAllClick()
        {
            // Stops recording and cancels unsaved edits, then rebuilds the macro rows from the
            // model; SelectedMacro is not reset here.
            Dispose();
            ActiveMacroCollection = GetActiveMacroItem();
        }
    }
}
