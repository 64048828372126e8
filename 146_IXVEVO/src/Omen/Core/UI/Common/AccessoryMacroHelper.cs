/*
 * Static helpers for accessory macros. They map localized category names, clear a macro's keys on
 * the listed device models, strip physical-button assignments when restoring defaults, and seed or
 * refresh the built-in presets from embedded JSON. They also decide which macros a given accessory
 * may use, format button names and set up the macro list control. Storage and HID command models
 * come from callers, and the lazy category table is the only shared state. AddOrUpdatePresetAsync
 * deletes custom mouse macros from both storage and the list before it merges presets, so its
 * result covers those removals too.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Logger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
namespace IXVEVO.Omen.Core.UI.Common
{
    public class AccessoryMacroHelper
    {
        /// <summary>
        /// Built once, on first access, so the localized keys reflect the resources current at that
        /// moment. Keys are display text and values are AccessoryMacroCategory names; two
        /// categories with the same localized text would make Add throw.
        /// </summary>
        private static Lazy<Dictionary<string, string>> _commonCategories = new Lazy<Dictionary<string, string>>(delegate
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add(Resources.Text_Category_Favorite, AccessoryMacroCategory.Favorite.ToString());
            dictionary.Add(Resources.Text_Category_Custom_Macros, AccessoryMacroCategory.Custom.ToString());
            dictionary.Add(Resources.Text_Category_Media_Keys, AccessoryMacroCategory.PresetMedia.ToString());
            dictionary.Add(Resources.Text_Category_Mouse_Actions, AccessoryMacroCategory.PresetMouse.ToString());
            dictionary.Add(Resources.Text_Category_Keyboard_Actions, AccessoryMacroCategory.PresetKeyboard.ToString());
            return dictionary;
        });

        public static Dictionary<string, string> CommonCategories => _commonCategories.Value;

        /// <summary>
        /// Writes a copy of the item with empty MultiKey and ShortcutKey lists, typed as Multikey,
        /// to each of the four HID models below. It returns false for a null item, otherwise true
        /// if any WriteAsync returned true.
        /// </summary>
        public static async Task<bool> DisableMacroByItem(AccessoryMacroItem item)
        {
            bool isAnyDisabledFailed = false;
            if (item == null)
            {
                return isAnyDisabledFailed;
            }
            List<IAccessoryMacroHIDCommandModel> list = new List<IAccessoryMacroHIDCommandModel>
            {
                new AccessoryMacroHIDCommandModelV2(AccessoryEnums.AccessoryType.Mouse2_4),
                new AccessoryMacroHIDCommandModelV2(AccessoryEnums.AccessoryType.Mouse_Haste),
                new AccessoryMacroHIDCommandModelV2(AccessoryEnums.AccessoryType.Mouse_GZ),
                new AccessoryMacroHIDCommandModelV2(AccessoryEnums.AccessoryType.Keyboard)
            };
            // The clone is emptied so the caller's item keeps its keys.
            AccessoryMacroItem EmptyItem = item.Clone() as AccessoryMacroItem;
            EmptyItem.MultiKey = new ObservableCollection<AccessoryMacroKey>();
            EmptyItem.ShortcutKey = new ObservableCollection<AccessoryMacroKey>();
            EmptyItem.MacroType = AccessoryMacroType.Multikey;
            foreach (IAccessoryMacroHIDCommandModel item2 in list)
            {
                // WriteAsync is awaited before the OR, so every model is written even after one
                // has already returned true.
                bool num = await item2.WriteAsync(EmptyItem);
                isAnyDisabledFailed = num || isAnyDisabledFailed;
            }
            return isAnyDisabledFailed;
        }

        /// <summary>
        /// Removes physical-button assignments for the given mouse type from all saved macros and,
        /// if applyToDevice is set, also resets that device. For Mouse2_4 it drops P1–P4 and for
        /// Mouse_Haste it drops P5–P8; other types change nothing.
        /// </summary>
        public static async Task RestoreToDefault_impl(IAccessoryMacroItemStorageModel storageModel, IAccessoryMacroHIDCommandModel commandModel, AccessoryEnums.AccessoryType type = AccessoryEnums.AccessoryType.Mouse2_4, bool applyToDevice = false)
        {
            if (storageModel == null || commandModel == null)
            {
                return;
            }
            ObservableCollection<AccessoryMacroItem> savedList = new ObservableCollection<AccessoryMacroItem>();
            // Loading blocks the calling thread until all saved items are fetched.
            Task.Run(async delegate
            {
                savedList = await storageModel.GetAllMacroItemsAsync();
            }).Wait();
            foreach (AccessoryMacroItem singleKey in savedList)
            {
                if (singleKey.AppliedButtons == null || singleKey.AppliedButtons.Count == 0)
                {
                    continue;
                }
                bool flag = false;
                // Removals go to this copy because removing from the collection being enumerated
                // would throw.
                ObservableCollection<string> observableCollection = new ObservableCollection<string>(singleKey.AppliedButtons);
                foreach (string appliedButton in singleKey.AppliedButtons)
                {
                    // Button names that are not AccessoryMacroPhysicalButton values are skipped
                    // and stay assigned.
                    if (!Enum.TryParse<AccessoryMacroPhysicalButton>(appliedButton, out var result))
                    {
                        continue;
                    }
                    switch (result)
                    {
                        case AccessoryMacroPhysicalButton.P1:
                        case AccessoryMacroPhysicalButton.P2:
                        case AccessoryMacroPhysicalButton.P3:
                        case AccessoryMacroPhysicalButton.P4:
                            // Example: AppliedButtons ["P2","P6"] with type Mouse_Haste leaves
                            // ["P2"]; with Mouse2_4 it leaves ["P6"].
                            if (type == AccessoryEnums.AccessoryType.Mouse2_4)
                            {
                                observableCollection.Remove(appliedButton);
                                flag = true;
                            }
                            break;
                        case AccessoryMacroPhysicalButton.P5:
                        case AccessoryMacroPhysicalButton.P6:
                        case AccessoryMacroPhysicalButton.P7:
                        case AccessoryMacroPhysicalButton.P8:
                            if (type == AccessoryEnums.AccessoryType.Mouse_Haste)
                            {
                                observableCollection.Remove(appliedButton);
                                flag = true;
                            }
                            break;
                    }
                }
                if (flag)
                {
                    singleKey.AppliedButtons = observableCollection;
                    Task task = Task.Run(async delegate
                    {
                        await storageModel.SaveMacroItemAsync(singleKey, true);
                    });
                    // A failed save is swallowed, so the remaining items are still processed and
                    // the in-memory item keeps its trimmed list.
                    try
                    {
                        task.Wait();
                    }
                    catch
                    {
                    }
                }
            }
            if (!applyToDevice)
            {
                return;
            }
            AccessoryEnums.AccessoryType accessoryType = type;
            // Only the two mouse types whose buttons were stripped above get a device reset.
            switch (accessoryType)
            {
                case AccessoryEnums.AccessoryType.Mouse2_4:
                case AccessoryEnums.AccessoryType.Mouse_Haste:
                    await commandModel.RestoreDeviceToDefault();
                    break;
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or see failures; exceptions are only
        /// logged by message. With the default Keyboard type, no buttons are removed and no device
        /// reset runs.
        /// </summary>
        public static async void RestoreToDefaultV2(IAccessoryMacroItemStorageModel storageModel, AccessoryEnums.AccessoryType type = AccessoryEnums.AccessoryType.Keyboard, bool applyToDevice = false)
        {
            try
            {
                IAccessoryMacroHIDCommandModel commandModel = new AccessoryMacroHIDCommandModelV2(type);
                await RestoreToDefault_impl(storageModel, commandModel, type, applyToDevice);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info(ex.Message);
            }
        }

        /// <summary>
        /// Merges the embedded preset macros into list and storage, matching them by Guid. It
        /// returns true if any custom mouse macro was removed, or any preset was added or had its
        /// name or media key updated.
        /// </summary>
        public static async Task<bool> AddOrUpdatePresetAsync(ObservableCollection<AccessoryMacroItem> list, IAccessoryMacroItemStorageModel storage, AccessoryEnums.AccessoryType accessoryType = default(AccessoryEnums.AccessoryType))
        {
            bool needClone = await RemoveMouseActionAsync(list, storage);
            // Preset names in the JSON are resource keys, resolved through this manager.
            ResourceManager rm = new ResourceManager("IXVEVO.Omen.Core.UI.Common.Properties.Resources", Assembly.Load("IXVEVO.Omen.Core.UI.Common"));
            foreach (string item in AccessoryMacroConsts.MacroPresetJsonList)
            {
                using Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(item);
                string data = new StreamReader(stream).ReadToEnd();
                AccessoryMacroItem macroItem = JsonConvert.DeserializeObject<AccessoryMacroItem>(data);
                // Keyboard accessories skip Keyboard and Text presets.
                if (accessoryType == AccessoryEnums.AccessoryType.Keyboard && (macroItem.MacroType == AccessoryMacroType.Keyboard || macroItem.MacroType == AccessoryMacroType.Text))
                {
                    continue;
                }
                macroItem.Name = rm.GetString(macroItem.Name);
                // Matching is by Guid only, so a stored preset keeps its other settings; only the
                // name and media key can change.
                AccessoryMacroItem existItem = list.Where((AccessoryMacroItem x) => x.Guid == macroItem.Guid).FirstOrDefault();
                if (existItem != null)
                {
                    bool hasChanged = false;
                    if (existItem.Name != macroItem.Name)
                    {
                        hasChanged = true;
                        existItem.Name = macroItem.Name;
                    }
                    // The media key is refreshed only when the stored item still has the preset's
                    // macro type.
                    if (existItem.MacroType == macroItem.MacroType && existItem.MediaKey != macroItem.MediaKey)
                    {
                        hasChanged = true;
                        existItem.MediaKey = macroItem.MediaKey;
                    }
                    if (hasChanged)
                    {
                        needClone = true;
                        await storage.SaveMacroItemAsync(existItem, true);
                    }
                }
                else
                {
                    // New presets are saved before they are added to the list, so the list never
                    // holds an unsaved preset.
                    needClone = true;
                    await storage.SaveMacroItemAsync(macroItem, true);
                    list.Add(macroItem);
                }
            }
            return needClone;
        }

        /// <summary>
        /// Deletes every non-preset Mouse macro from storage, then from the list. It returns true
        /// if at least one was found.
        /// </summary>
        private static async Task<bool> RemoveMouseActionAsync(ObservableCollection<AccessoryMacroItem> list, IAccessoryMacroItemStorageModel storage)
        {
            bool result = false;
            ObservableCollection<AccessoryMacroItem> removeList = new ObservableCollection<AccessoryMacroItem>();
            foreach (AccessoryMacroItem macroItem in list)
            {
                if (!macroItem.IsPresetMacro && macroItem.MacroType == AccessoryMacroType.Mouse)
                {
                    result = true;
                    await storage.DeleteMacroItemAsync(macroItem);
                    removeList.Add(macroItem);
                }
            }
            // Removal waits until after the enumeration, since changing list inside its own
            // foreach would throw.
            foreach (AccessoryMacroItem item in removeList)
            {
                list.Remove(item);
            }
            return result;
        }

        /// <summary>
        /// Removes preset macros of the given type from the list only; storage is untouched. It
        /// returns true if anything was removed.
        /// </summary>
        public static bool RemovePresets(ObservableCollection<AccessoryMacroItem> list, AccessoryMacroType macroType)
        {
            int count = list.Count;
            // Walking backwards means RemoveAt never shifts an item that has not been visited yet.
            // Example: [presetA, custom, presetA] with type A leaves [custom] and returns true.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].IsPresetMacro && list[i].MacroType == macroType)
                {
                    list.RemoveAt(i);
                }
            }
            return list.Count != count;
        }

        /// <summary>
        /// Keyboards reject DPI macros and Mouse macros bound to DPI up or DPI down.
        /// </summary>
        private static bool IsAvailableMacroItemForKeyboards(AccessoryMacroItem macroItem)
        {
            if (macroItem.MacroType == AccessoryMacroType.DPI)
            {
                return false;
            }
            switch (macroItem.MacroType)
            {
                case AccessoryMacroType.Mouse:
                    if (macroItem.MouseAction == AccessoryMouseDefineTable.MouseDPIUpButton || macroItem.MouseAction == AccessoryMouseDefineTable.MouseDPIDownButton)
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// These mice reject only the DPI-down mouse action; DPI-up still passes.
        /// </summary>
        private static bool IsAvailableMacroItemForOneDpiMice(AccessoryMacroItem macroItem)
        {
            switch (macroItem.MacroType)
            {
                case AccessoryMacroType.Mouse:
                    if (macroItem.MouseAction == AccessoryMouseDefineTable.MouseDPIDownButton)
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// A DPI macro passes only when its DeviceType is 0 or equals accessoryType. The three
        /// listed mouse types then also apply the DPI-down rule.
        /// </summary>
        private static bool IsAvailableMacroItemForMice(AccessoryEnums.AccessoryType accessoryType, AccessoryMacroItem macroItem)
        {
            switch (macroItem.MacroType)
            {
                case AccessoryMacroType.DPI:
                    if (macroItem.DeviceType != 0 && macroItem.DeviceType != accessoryType)
                    {
                        return false;
                    }
                    break;
            }
            switch (accessoryType)
            {
                default:
                    return true;
                case AccessoryEnums.AccessoryType.Mouse_WiredGamming:
                case AccessoryEnums.AccessoryType.Mouse_Wireless:
                case AccessoryEnums.AccessoryType.Mouse_Essential:
                    return IsAvailableMacroItemForOneDpiMice(macroItem);
            }
        }

        /// <summary>
        /// Keyboard and Keyboard_HyperSpeed use the keyboard rule; every other type, including
        /// non-mice, goes through the mouse rule.
        /// </summary>
        public static bool IsAvailableMacroItem(AccessoryEnums.AccessoryType accessoryType, AccessoryMacroItem macroItem)
        {
            switch (accessoryType)
            {
                default:
                    return IsAvailableMacroItemForMice(accessoryType, macroItem);
                case AccessoryEnums.AccessoryType.Keyboard:
                case AccessoryEnums.AccessoryType.Keyboard_HyperSpeed:
                    return IsAvailableMacroItemForKeyboards(macroItem);
            }
        }

        /// <summary>
        /// Joins the third underscore-separated part of each entry with ", ". Example:
        /// ["a_b_P1","x"] gives "P1, x", because "x" has no third part: the
        /// IndexOutOfRangeException is logged and the whole string is kept.
        /// </summary>
        public static string CombineAppliedButtonString(List<string> ori_data)
        {
            string data = "";
            for (int i = 0; i < ori_data.Count; i++)
            {
                string str = ori_data[i];
                try
                {
                    str = str.Split('_')[2];
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Info(ex.Message);
                }
                data += str;
                if (i < ori_data.Count - 1)
                {
                    data += ", ";
                }
            }
            return data;
        }

        /// <summary>
        /// Sets up a macro list control: drag enabled, tip texts, 18-character names, a checked but
        /// hidden "All" top button, and an "Add" bottom button. Each call adds another pair of
        /// buttons.
        /// </summary>
        public static void ApplyCommonSettings(OmenListControlViewModelV2 macroListControl)
        {
            macroListControl.EnableDragging(enabled: true);
            macroListControl.DataList.EmptyTip = Resources.Text_YouHaveNotCreatedAnyMacro;
            macroListControl.DataList.NonEmptyTip = Resources.Text_DragAndDropToAssign;
            macroListControl.DataList.UnavailableTip = Resources.Text_Unavailable;
            macroListControl.DataList.TextBoxMaxLength = 18;
            macroListControl.TopButtonCollection.Add(new MenuItem
            {
                MenuName = Resources.Accessory_Tutorial_All,
                MenuData = "All",
                MenuChecked = true,
                MenuGroupName = "McCreeMacroListControlTopGroup"
            });
            macroListControl.IsTopButtonCollectionVisible = false;
            macroListControl.BottomButtonCollection.Add(new MenuItem
            {
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/button_add.png",
                MenuData = "Add",
                AutomationPropertyName = Resources.Accessory_Tutorial_Create_New
            });
        }
    }
}
