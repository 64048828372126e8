/*
 * Drives the shortcut-assignment panel. When a key is chosen elsewhere, it shows that key's name,
 * and if the key is linked to a macro of this view's type, it selects that macro in a list built
 * from the model. GetActiveMacroItem builds the list and also a MacroId-keyed table, UIMacroTable,
 * that points at the same ActiveMacroItem objects, so edits made through either show in the list.
 * Picking a list entry moves the cached key's name into that entry's assigned keys after taking it
 * out of every other entry; a full entry first drops its first key and deletes that key's link in
 * the model. ListBoxSelectionChangedCommand is cleared around programmatic changes and recreated
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.KeyboardRemapModule.Enums;
using IXVEVO.Omen.KeyboardRemapModule.Events;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.Structure.Macros;
using IXVEVO.Omen.KeyboardRemapUtility;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using MacroItem = IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros.MacroItem;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.ConfigureView
{
    public class ShortcutViewModel : BaseViewModel
    {
        #region UI Properties
        private TestInputViewModel _testInputVM;
        public TestInputViewModel TestInputVM
        {
            get { return _testInputVM; }
            set { SetProperty(ref _testInputVM, value); }
        }

        private string _targetKeyStr;
        public string TargetKeyStr
        {
            get { return _targetKeyStr; }
            set
            {
                // Newlines become spaces so a multi-line key label shows on one line; null and
                // empty values are stored unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("\n", " ");
                }
                SetProperty(ref _targetKeyStr, value);
            }
        }

        private string _remapKeyStr;
        public string RemapKeyStr
        {
            get { return _remapKeyStr; }
            set
            {
                // Same newline flattening as TargetKeyStr, applied to the name of the macro the
                // key is bound to.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("\n", " ");
                }
                SetProperty(ref _remapKeyStr, value);
            }
        }

        private ActiveMacroItem _selectedMacro;
        public ActiveMacroItem SelectedMacro
        {
            get { return _selectedMacro; }
            set { SetProperty(ref _selectedMacro, value); }
        }
        /// <summary>
        /// Maps MacroId to the same ActiveMacroItem instances held in ActiveMacroCollection; both
        /// are rebuilt together in GetActiveMacroItem, and the selection and removal code looks
        /// entries up here rather than in the collection.
        /// </summary>
        private Dictionary<string, ActiveMacroItem> UIMacroTable = new Dictionary<string, ActiveMacroItem>();
        private ObservableCollection<ActiveMacroItem> _activeMacroCollection;
        public ObservableCollection<ActiveMacroItem> ActiveMacroCollection
        {
            get { return _activeMacroCollection; }
            set { SetProperty(ref _activeMacroCollection, value); }
        }

        private DelegateCommand<RoutedEventArgs> _gotFocusCammand;
        public DelegateCommand<RoutedEventArgs> GotFocusCammand
        {
            get
            {
                if (_gotFocusCammand == null)
                {
                    _gotFocusCammand = new DelegateCommand<RoutedEventArgs>(GotFocusHandler);
                }

                return _gotFocusCammand;
            }
            set
            {
                SetProperty(ref _gotFocusCammand, value);
            }
        }

        private DelegateCommand<object> _listBoxSelectionChangedCommand;
        public DelegateCommand<object> ListBoxSelectionChangedCommand
        {
            get { return _listBoxSelectionChangedCommand; }
            set { SetProperty(ref _listBoxSelectionChangedCommand, value); }
        }
        #endregion
        public ShortcutViewModel(IKeyboardRemapModel model, MacroItemType type = MacroItemType.SHORTCUT)
            : base(model, type)
        {
            TestInputVM = new TestInputViewModel();
            // Every key chosen in the key picker reaches KeySelectionChangeHandler, whichever
            // configure view is currently shown.
            KeySelectEvents<KeyAssignedItem>.Instance.Subscribe(KeySelectionChangeHandler);
            ActiveMacroCollection = GetActiveMacroItem();
        }

        public override void RegisterEvent()
        {
            // The selection command exists only between RegisterEvent and UnRegisterEvent, and the
            // methods below also clear and recreate it around their own changes.
            ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
        }
        public override void UnRegisterEvent()
        {
            ListBoxSelectionChangedCommand = null;
        }

        protected void KeySelectionChangeHandler(KeyAssignedItem current)
        {
            // The key is cached before the null check, so a null selection also clears CacheKey,
            // and ListBoxSelectionChanged then does nothing until another key is chosen.
            CacheKey = current;

            if (current == null)
            {
                TargetKeyStr = "";
                return;
            }
            if (!IsCurrentView)
            {
                // non-shortcut view, remove binding target key from this view
                RemoveFromList(current.MenuData);
            }
            // The chosen key's name is shown whether or not it has a shortcut.
            TargetKeyStr = current.MenuData;

            // check key in Model.LinkTable
            if (!Model.LinkTable.ContainsKey(current.VKeyCode))
            {
                // NO SHORTCUT BINDING, clear macro block
                ResetView();
                return;
            }

            // if this key already configured
            // check key is shortcut type and alreay existed corresponding binding

            MacroItem linkItem = Model.LinkTable[current.VKeyCode];
            // A key linked to a macro of a different type is shown here as having no shortcut.
            if (linkItem.TYPE != DataType)
            {
                ResetView();
                return;
            }
            ShowContent(linkItem);
        }
        private void GotFocusHandler(RoutedEventArgs args)
        {
            // Focusing an input in this panel puts the shared UI state back into key
            // configuration.
            StateManager.Instance.SetState(UIState.ConfigureKey);
        }

        protected ObservableCollection<ActiveMacroItem> GetActiveMacroItem()
        {
            // Only macros of this view's type are listed; the resource lookup below writes the
            // localized text into Name on the model's own item before the clone is taken.
            var list = Model.MacroList.Where(x => x.TYPE == DataType);
            ObservableCollection<ActiveMacroItem> newActiveMacroCollection = new ObservableCollection<ActiveMacroItem>();
            UIMacroTable = new Dictionary<string, ActiveMacroItem>();

            // add macro resource id
            ResourceManager manager = new ResourceManager("IXVEVO.Omen.KeyboardRemapModule.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());
            foreach (var macroItem in list)
            {
                if (!string.IsNullOrEmpty(macroItem.ResourceId))
                {
                    string textvalue = manager.GetString(macroItem.ResourceId);
                    // A missing resource string keeps the existing Name.
                    macroItem.Name = (textvalue != null) ? textvalue : macroItem.Name;
                }

                try
                {
                    ActiveMacroItem activemacro = CreateNewActiveMacroItem(macroItem.DeepClone());
                    newActiveMacroCollection.Add(activemacro);
                    // A duplicate MacroId still appears in the list, but only its first occurrence
                    // goes into UIMacroTable, so later lookups reach only that one.
                    if (!UIMacroTable.ContainsKey(macroItem.MacroId))
                    {
                        UIMacroTable.Add(macroItem.MacroId, newActiveMacroCollection[newActiveMacroCollection.Count - 1]);
                    }
                    else
                    {
                        OMENEventSource.Log.Error($"{macroItem.MacroId} GetActiveMacroItem already in UIMacroTable");
                    }
                }
                catch (Exception e)
                {
                    // A failing item is logged and skipped; the rest of the list is still built.
                    OMENEventSource.Log.Error($"{macroItem.MacroId} GetActiveMacroItem ex {e}");
                }
            }
            return newActiveMacroCollection;
        }

        private ActiveMacroItem CreateNewActiveMacroItem(MacroItem macroItem)
        {
            var activeMacroItem = new ActiveMacroItem(macroItem);
            // LinkTable maps a bound key's code to its macro, so the entries pointing at this
            // MacroId are the keys assigned to this macro.
            var list = Model.LinkTable.Where(x => x.Value.MacroId == macroItem.MacroId);

            foreach (var macro in list)
            {
                // Once the item reports full, further links are not shown; the loop keeps running
                // but adds nothing.
                if (!activeMacroItem.IsAssignFull())
                {
                    // The bound key's code, as a string, finds that key's own entry in MacroTable,
                    // whose Name is the label shown.
                    string displayString = Model.MacroTable[macro.Key.ToString()].Name;
                    activeMacroItem.AddAssignKey(displayString);
                }
            }
            return activeMacroItem;
        }

        private void ListBoxSelectionChanged(object obj)
        {
            // Nothing happens unless a list entry was passed and a key was picked first.
            if (obj != null && CacheKey != null)
            {
                try
                {
                    ActiveMacroItem selectItem = obj as ActiveMacroItem;

                    // Full entry: its first assigned key is evicted to make room for the cached
                    // key.
                    if (selectItem.IsAssignFull())
                    {
                        // pop overAssigned
                        ListBoxSelectionChangedCommand = null;
                        KeySelectEvents<ShowDialogType>.Instance.Publish(ShowDialogType.OverAssigned_Shortcut);
                        // delete target key in the Model
                        var targetMacro = Model.MacroList.Where(x => x.Name == selectItem.KeyAssignedItemCollection[0].MenuData.ToString()).FirstOrDefault();
                        // The evicted key's entry is found by matching its label against macro
                        // names, and that entry's MacroId, parsed as an integer, is the key code
                        // whose link is deleted.
                        Model.DeleteLink(new KeyAssignedItem() { VKeyCode = Convert.ToInt32(targetMacro.MacroId.ToString()) });

                        // remove target key in view
                        selectItem.KeyAssignedItemCollection.RemoveAt(0);

                        // check target key to remove
                        AppliedKeyItem toRemoveItem = RemoveFromList(CacheKey.MenuData);
                        // RemoveFromList takes the cached key out of every entry and returns a new
                        // item carrying only its label, which is appended here; it returns null
                        // only for a null label.
                        if (toRemoveItem != null)
                        {
                            selectItem.KeyAssignedItemCollection.Add(toRemoveItem);
                        }
                        selectItem.TrimAssignKeys();
                        // Publishes SelectedMacro's item and then the Done state; the early return
                        // skips the ConfigureKey state set at the end.
                        KeySelectEvents<MacroItem>.Instance.Publish(SelectedMacro.MacroItem);
                        KeySelectEvents<UIState>.Instance.Publish(UIState.Done);
                        ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                        return;
                    }
                    else
                    {
                        // remove current key in the list
                        ListBoxSelectionChangedCommand = null;
                        var result = RemoveFromList(CacheKey.MenuData);
                        // The entry to update is found through SelectedMacro's MacroId in
                        // UIMacroTable, not through the object passed in.
                        var macroItem = UIMacroTable[SelectedMacro.MacroItem.MacroId.ToString()];
                        if (result != null)
                        {
                            macroItem.AddAssignKey(CacheKey.MenuData);
                        }
                        macroItem.TrimAssignKeys();
                        ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                        KeySelectEvents<MacroItem>.Instance.Publish(SelectedMacro.MacroItem);
                    }
                }
                catch (Exception e)
                {
                    // Any failure is logged and the command recreated, so later selections still
                    // reach this handler.
                    OMENEventSource.Log.Info($"{DataType} ListBoxSelectionChanged ex {e}");
                    ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
                }

                // Reached after the non-full path and after an exception.
                StateManager.Instance.SetState(UIState.ConfigureKey);
            }
        }

        private AppliedKeyItem RemoveFromList(string theKey)
        {
            // A null label is logged and yields null, which callers treat as nothing to add.
            if (theKey == null)
            {
                OMENEventSource.Log.Error($"{DataType} RemoveFromListex data be null");
                return null;
            }
            // The returned item is built before the search, so it is returned whether or not any
            // entry held the key.
            AppliedKeyItem Cacheitem = new AppliedKeyItem()
            {
                MenuData = theKey
            };

            foreach (var activeMacroItem in UIMacroTable.Values)
            {
                var containKey = activeMacroItem.KeyAssignedItemCollection.Where(x => x.MenuData == theKey).FirstOrDefault();
                if (containKey != null)
                {
                    activeMacroItem.KeyAssignedItemCollection.Remove(containKey);

                    // After a removal, every remaining key except the last is marked MenuEnabled;
                    // with three left they become true, true, false.
                    for (int i = 0; i < activeMacroItem.KeyAssignedItemCollection.Count; i++)
                    {
                        activeMacroItem.KeyAssignedItemCollection[i].MenuEnabled = (i == (activeMacroItem.KeyAssignedItemCollection.Count - 1)) ? false : true;
                    }
                    OMENEventSource.Log.Info($"{DataType} item {containKey.MenuData} be removed from other view");
                }
            }
            return Cacheitem;
        }

        private void ShowContent(MacroItem item)
        {
            // Cleared first so that setting SelectedMacro and the IsSelected flags below does not
            // run ListBoxSelectionChanged.
            ListBoxSelectionChangedCommand = null;

            if (!Model.MacroTable.ContainsKey(item.MacroId))
            {
                OMENEventSource.Log.Error($"{DataType} ShowContent error, macroId didn't exist in Model.MacroTable {item.MacroId}");
                return;
            }

            var macroItem = Model.MacroTable[item.MacroId.ToString()];
            RemapKeyStr = macroItem.Name;     // for PredefineMacro
            // SelectedMacro comes from UIMacroTable, so it is the same object the list shows.
            SelectedMacro = UIMacroTable[macroItem.MacroId];
            SetListSelection(SelectedMacro.MacroItem);

            ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
        }

        public override void ResetView()
        {
            ListBoxSelectionChangedCommand = null;

            // Clears the selection, the list highlight and the remap text while no selection
            // command is set.
            SelectedMacro = null;
            SetListSelection();

            RemapKeyStr = "";

            ListBoxSelectionChangedCommand = new DelegateCommand<object>(ListBoxSelectionChanged);
        }

        public override void DeleteKey()
        {
            // Rebuilds the list from the model, then replays the cached key so the panel shows the
            // key's new state.
            ReloadMacroData();
            KeySelectionChangeHandler(CacheKey);
        }

        public override void ReloadMacroData()
        {
            ActiveMacroCollection = GetActiveMacroItem();
        }

        /// <summary>
        /// With an item whose MacroId is in UIMacroTable, all other entries are deselected and that
        /// one is selected; an unknown id changes nothing; with no item, every entry is deselected.
        /// </summary>
        public void SetListSelection(MacroItem item = null)
        {
            if (item != null)
            {
                if (UIMacroTable.ContainsKey(item.MacroId))
                {
                    foreach (var activeMacroItem in UIMacroTable)
                    {
                        if (activeMacroItem.Value.IsSelected && activeMacroItem.Key != item.MacroId)
                        {
                            activeMacroItem.Value.IsSelected = false;
                        }
                    }
                    UIMacroTable[item.MacroId].IsSelected = true;
                }
            }
            else
            {
                foreach (var activeMacroItem in UIMacroTable)
                {
                    if (activeMacroItem.Value.IsSelected)
                    {
                        activeMacroItem.Value.IsSelected = false;
                    }
                }
            }
        }
    }
}
