/*
 * Builds the remapping keyboard from a JSON layout embedded in the assembly, turning each row of
 * strings into a KeyAssignedItem with position, size, font, alignment, key codes and two popup
 * tips. InitKeyboardView must run after construction: it loads the keys, indexes key codes that
 * appear more than once, and subscribes to the selection-state, assignment-status and selected-key
 * events. Setting KeySelectIndex publishes the chosen item or null, and SetDuplicateKeySelection
 * handles that event by checking every copy of the same key. The assignment status shown on keys
 * is rebuilt from the model's LinkTable after state changes and deletions, and ClearAllKeysEnabled
 * tracks whether any link exists.
 */
namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels
{
    using Enums;
    using Events;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Models;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.UI.Common.Converter;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.KeyboardRemapModule.Models;
    using Logger;
    using Newtonsoft.Json;
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Regions;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class KeyboardViewModel : BindableBase
    {
        /// <summary>
        /// Backing field for KeySelectIndex; -1 means no key is selected.
        /// </summary>
        private int _selectIndex;
        private ObservableCollection<KeyAssignedItem> _keysCollection;
        public bool _clearAllKeysEnabled;
        private DelegateCommand<string> _deleteButtonCommand;
        private KeyAssignedItem _currentItem;
        private BitmapImage _imgKB;

        public IKeyboardRemapModel Model { get; set; }

        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Shape of the layout JSON. Each string array is one key, read by position: 0-3
        /// left/top/width/height, 4 name, 6 font size, 7 and 8 alignments, 9 disable flag, 10
        /// virtual key code, 11 code name, 12 scan code, 13 image name.
        /// </summary>
        public struct KBDefaultData
        {
            public List<string[]> KeysBasicInfo;
        }

        /// <summary>
        /// Transparent background given to every key when the collection is built.
        /// </summary>
        private SolidColorBrush NonAssignColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("Transparent");

        #region Construct

        /// <summary>
        /// Constructor
        /// </summary>
        public KeyboardViewModel(IKeyboardRemapModel model, IRegionManager regionManager)
        {
            // Created empty so the KeySelectIndex setter can read Count even before
            // InitKeyboardView has loaded the layout.
            KeysCollection = new ObservableCollection<KeyAssignedItem>();
            Model = model;
            RegionManager = regionManager;
        }

        /// <summary>
        /// Viewmodel Init
        /// </summary>
        public void InitKeyboardView()
        {
            this.ImgKB = new BitmapImage(new Uri($"pack://application:,,,/IXVEVO.Omen.KeyboardRemapModule;component/Assets/img_kb_3x_empty.png"));
            this.KeysCollection = GetAllKeysCollection();

            // Must follow the KeysCollection assignment because the table stores indexes into that
            // collection.
            DuplicateKeyTable = GetDuplicateKeyTable();

            // Clears CurrentItem and publishes null before this instance subscribes below.
            this.KeySelectIndex = -1;
            this.ViewInited = true;

            OmenPubSubEventBase<KeySelectEvents<UIState>, UIState>.Instance.Subscribe(SelectNothingHandler);
            OmenPubSubEventBase<KeySelectEvents<MACRO_STATUS>, MACRO_STATUS>.Instance.Subscribe(AssignStatusChangeHandler);
            OmenPubSubEventBase<KeySelectEvents<KeyAssignedItem>, KeyAssignedItem>.Instance.Subscribe(SetDuplicateKeySelection);
        }
        #endregion

        #region View property binding
        public bool ViewInited { get; set; }

        public int KeySelectIndex
        {
            get { return _selectIndex; }
            set
            {
                // The value is stored before the range check. Anything outside 0..Count-1, such as
                // -1 or Count, yields CurrentItem null and a null publish. The event is published
                // even when the index did not change.
                SetProperty(ref _selectIndex, value);
                if (KeysCollection.Count <= value || value < 0)
                {
                    CurrentItem = null;
                    OmenPubSubEventBase<KeySelectEvents<KeyAssignedItem>, KeyAssignedItem>.Instance.Publish(null);
                }
                else
                {
                    CurrentItem = KeysCollection[value];
                    OmenPubSubEventBase<KeySelectEvents<KeyAssignedItem>, KeyAssignedItem>.Instance.Publish(CurrentItem);
                }
            }
        }

        public ObservableCollection<KeyAssignedItem> KeysCollection
        {
            get
            {
                return _keysCollection;
            }

            set
            {
                SetProperty(ref _keysCollection, value);
            }
        }

        /// <summary>
        /// Key codes that appear more than once on the layout, with their indexes
        /// </summary>
        private Dictionary<int, List<int>> DuplicateKeyTable { get; set; }

        public bool ClearAllKeysEnabled
        {
            get { return _clearAllKeysEnabled; }
            set { SetProperty(ref _clearAllKeysEnabled, value); }
        }

        /// <summary>
        /// Created lazily once, so every DeleteTip built in GetAllKeysCollection shares the same
        /// command instance.
        /// </summary>
        public DelegateCommand<string> DeleteButtonCommand
        {
            get
            {
                return
                    _deleteButtonCommand ??
                    (_deleteButtonCommand = new DelegateCommand<string>(KeyDeleteHandler));
            }
        }

        public KeyAssignedItem CurrentItem
        {
            get { return _currentItem; }
            set { SetProperty(ref _currentItem, value); }
        }
        public BitmapImage ImgKB
        {
            get
            {
                return _imgKB;
            }

            set
            {
                SetProperty(ref _imgKB, value);
            }
        }
        #endregion

        /// <summary> Get the key information of the entire keyboard </summary>
        public ObservableCollection<KeyAssignedItem> GetAllKeysCollection()
        {
            var keyList = new ObservableCollection<KeyAssignedItem>();
            // The resource path depends on the current localization code, so the key set and
            // positions can differ per locale.
            var layoutPath = LayoutHelper.Instance.GetKeyboardLayoutJSONPath(LayoutHelper.Instance.LocalizationCode);
            foreach (var keyInfo in GetKeyLayout(layoutPath))
            {
                HorizontalAlignment MenuHAAlignment = HorizontalAlignment.Center;
                // Parsed case-insensitively from column 7; column 8 is handled the same way below.
                Enum.TryParse<HorizontalAlignment>(keyInfo[7], true, out MenuHAAlignment);

                VerticalAlignment MenuVAAlignment = VerticalAlignment.Top;
                Enum.TryParse<VerticalAlignment>(keyInfo[8], true, out MenuVAAlignment);

                // An empty column 13 means the key shows no image; otherwise the text names a PNG
                // under Assets/Key.
                bool existKeyImage = !string.IsNullOrEmpty(keyInfo[13]);

                string imgPath = $"pack://application:,,,/IXVEVO.Omen.KeyboardRemapModule;component/Assets/Key/{keyInfo[13]}.png";

                // Any non-empty text in column 9 disables the key, whatever its content.
                var keyDisable = !String.IsNullOrEmpty(keyInfo[9]);

                // The integer columns (6, 10, 12) go through Convert.ToInt32, so non-numeric text
                // throws and stops the whole load.
                var key = new KeyAssignedItem
                {
                    MenuDisable = keyDisable,
                    MenuEnabled = !keyDisable,
                    MenuLeft = Convert.ToDouble(keyInfo[0], KeyboardLightingConsts.Numberformat),
                    MenuTop = Convert.ToDouble(keyInfo[1], KeyboardLightingConsts.Numberformat),
                    MenuWidth = Convert.ToDouble(keyInfo[2], KeyboardLightingConsts.Numberformat),
                    MenuHeight = Convert.ToDouble(keyInfo[3], KeyboardLightingConsts.Numberformat),
                    MenuName = keyInfo[4],
                    MenuFontSize = Convert.ToInt32(keyInfo[6]),
                    MenuHorizontalAlignment = MenuHAAlignment,
                    MenuVerticalAlignment = MenuVAAlignment,
                    MenuBackgroundBrush = NonAssignColor,
                    VKeyCode = Convert.ToInt32(keyInfo[10]),
                    VKeyCodeName = keyInfo[11],
                    VScanCode = Convert.ToInt32(keyInfo[12]),
                    AutomationPropertyName = keyInfo[11]
                };

                // Any existing link on a disabled key is removed, so no remap stays on a key the
                // layout disables. A failure is only logged, and the key is still added.
                try
                {
                    if (keyDisable)
                    {
                        Model.DeleteLink(key);
                        OMENEventSource.Log.Info($"KBREMAP GetAllKeysCollection delete {key.VKeyCode}");
                    }
                }
                catch (Exception exp)
                {
                    OMENEventSource.Log.Info($"KBREMAP GetAllKeysCollection {key.VKeyCode} {exp.ToString()}");
                }

                // MacroTable is keyed by the key code as a string. Its Name becomes MenuData,
                // which stays null when there is no entry, so OriginalKey below can be null.
                if (Model.MacroTable.ContainsKey(key.VKeyCode.ToString()))
                {
                    key.MenuData = Model.MacroTable[key.VKeyCode.ToString()].Name;
                }

                if (existKeyImage)
                {
                    key.MenuImage = imgPath;
                }

                // The delete popup carries the key code as a string, which is the form
                // KeyDeleteHandler parses. Its horizontal offset sits 10 units left of the key's
                // right edge; a key 50 wide gives 40.
                key.DeleteTip = new KeyPopViewModel
                {
                    OriginalKey = key.MenuData,
                    MenuData = key.VKeyCode.ToString(),
                    MenuCommand = DeleteButtonCommand,
                    VerticalOffset = -15,
                    HorizontalOffset = (key.MenuWidth - 10),
                };

                // The unassign popup shares the label and offset logic but has no command.
                key.UnassignTip = new KeyPopViewModel
                {
                    OriginalKey = key.MenuData,
                    VerticalOffset = -3,
                    HorizontalOffset = (key.MenuWidth - 10),
                };

                keyList.Add(key);

            }

            return keyList;
        }

        /// <summary>
        /// Maps each key code that occurs more than once to the indexes of all its copies,
        /// including the first. For codes [13, 65, 13], the full table is {13:[0,2], 65:[1]} and
        /// the result is {13:[0,2]}.
        /// </summary>
        private Dictionary<int, List<int>> GetDuplicateKeyTable()
        {
            var allKeysTable = new Dictionary<int, List<int>>();

            for (int i = 0; i < KeysCollection.Count; i++)
            {
                KeyAssignedItem keyAssignedItem = KeysCollection[i];

                if (!allKeysTable.ContainsKey(keyAssignedItem.VKeyCode))
                {
                    var keyIndexList = new List<int> { i };
                    allKeysTable.Add(keyAssignedItem.VKeyCode, keyIndexList);
                }
                else
                {
                    allKeysTable[keyAssignedItem.VKeyCode].Add(i);
                }
            }

            var repeatKeyTable = new Dictionary<int, List<int>>();

            foreach (var kv in allKeysTable)
            {
                if (kv.Value.Count > 1)
                {
                    repeatKeyTable.Add(kv.Key, kv.Value);
                }
            }

            return repeatKeyTable;
        }

        public List<string[]> GetKeyLayout(string layoutPath)
        {
            var realPath = string.Format(layoutPath);
            // GetManifestResourceStream returns null for an unknown resource name, and the
            // StreamReader constructor then throws.
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(realPath);
            TextReader textReader = new StreamReader(@stream);
            var kbData = JsonConvert.DeserializeObject<KBDefaultData>(textReader.ReadToEnd());
            stream.Dispose();
            textReader.Dispose();
            return kbData.KeysBasicInfo;
        }

        /// <summary>
        /// When remap translation completes update all key assignment status
        /// </summary>
        public void UpdateKeyAssignedStatus()
        {
            // Every key is recomputed from LinkTable, so duplicate copies of one code always get
            // the same status. TargetKey is only written for assigned keys; unassigned keys keep
            // their previous TargetKey.
            foreach (var key in KeysCollection)
            {
                if (Model.LinkTable.ContainsKey(key.VKeyCode))
                {
                    key.Status = MACRO_STATUS.ASSIGNED;
                    key.DeleteTip.TargetKey = Model.LinkTable[key.VKeyCode].Name;
                }
                else
                {
                    key.Status = MACRO_STATUS.NONE;
                }
            }
            ClearAllKeysEnabled = Model.LinkTable.Count > 0;
        }

        #region Event

        /// <summary>
        /// NothingSelect clears the selection and then refreshes statuses, Done only refreshes, and
        /// any other state is ignored.
        /// </summary>
        private void SelectNothingHandler(UIState status)
        {
            if (status == UIState.NothingSelect)
            {
                KeySelectIndex = -1;
                UpdateKeyAssignedStatus();
            }
            else if (status == UIState.Done)
            {
                UpdateKeyAssignedStatus();
            }
        }

        /// <summary>
        /// Assignment status change event for the selected key
        /// </summary>
        private void AssignStatusChangeHandler(MACRO_STATUS assign)
        {
            // Acts only when a valid key is selected; otherwise only the ClearAllKeysEnabled
            // update at the end runs.
            if (KeySelectIndex > -1 && KeySelectIndex < KeysCollection.Count)
            {
                string targetBind = string.Empty;
                var key = KeysCollection[KeySelectIndex];

                // The selected key takes the new status only when its code has a link; otherwise
                // targetBind stays empty.
                if (Model.LinkTable.ContainsKey(key.VKeyCode))
                {
                    targetBind = Model.LinkTable[key.VKeyCode].Name;
                    key.Status = assign;
                    key.DeleteTip.TargetKey = targetBind;
                }
                else
                {
                    OMENEventSource.Log.Info($"KBREMAP AssignStatusChangeHandler  " + key.VKeyCodeName + " didnt exist in link table");
                }

                // Copies of the same code, including the selected key itself, take the new status
                // and the target name even when no link was found, in which case the target is the
                // empty string.
                if (DuplicateKeyTable.ContainsKey(key.VKeyCode))
                {
                    foreach (var index in DuplicateKeyTable[key.VKeyCode])
                    {
                        KeysCollection[index].Status = assign;
                        KeysCollection[index].DeleteTip.TargetKey = targetBind;
                    }
                }

            }
            ClearAllKeysEnabled = Model.LinkTable.Count > 0;
        }

        /// <summary>
        /// Keyboard delete event
        /// </summary>
        /// <param name="obj">Key code of the key to delete</param>
        private void KeyDeleteHandler(string obj)
        {
            // Convert.ToInt32 throws on non-numeric text before anything is deleted. Analytics run
            // only if a matching key exists, but the delete is attempted either way.
            var key = KeysCollection.Where(e => e.VKeyCode == Convert.ToInt32(obj)).FirstOrDefault();
            if (key != null)
            {
                KeyboardRemapAnalytics.KeyDeleteAnalytics(key.VKeyCodeName);
            }
            // DeleteLink gets a new item carrying only the key code, not the displayed
            // KeyAssignedItem.
            Model.DeleteLink(new KeyAssignedItem() { VKeyCode = Convert.ToInt32(obj) });
            UpdateKeyAssignedStatus();
            // Statuses are refreshed before the settings-saved event, so listeners see the updated
            // keys.
            OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();

            try
            {
                // Deleting the selected key clears the selection, which publishes null and
                // unchecks duplicates. Deleting any other key re-asserts SelectedAKey.
                if (CurrentItem != null)
                {
                    if (CurrentItem.VKeyCode == Convert.ToInt32(obj))
                        KeySelectIndex = -1;
                    else
                        StateManager.Instance.SetState(UIState.SelectedAKey);
                }
            }
            catch (Exception exp)
            {
                OMENEventSource.Log.Error($"KBREMAP KeyDeleteHandler " + obj + " " + exp.ToString());
            }

            // DeleteKey is always the last state set, after either branch above.
            StateManager.Instance.SetState(UIState.DeleteKey);
        }

        /// <summary>
        /// A null item unchecks every copy of every duplicated code. Otherwise all copies are
        /// unchecked first and then every copy of the item's code is checked; with {13:[0,2]},
        /// selecting code 13 checks keys 0 and 2. Keys whose code appears only once are never
        /// touched here.
        /// </summary>
        public void SetDuplicateKeySelection(KeyAssignedItem item)
        {
            if (item == null)
            {
                foreach (var pair in DuplicateKeyTable)
                {
                    pair.Value.ForEach(e => { KeysCollection[e].MenuChecked = false; });
                }
                return;
            }

            int keyCode = item.VKeyCode;

            DuplicateKeyTable.Values.ToList().ForEach(valueList =>
            {
                valueList.ForEach(id => { KeysCollection[id].MenuChecked = false; });
            });

            if (DuplicateKeyTable.ContainsKey(keyCode))
            {
                DuplicateKeyTable[keyCode].ForEach(e => { KeysCollection[e].MenuChecked = true; });
            }
        }
        #endregion
    }
}
