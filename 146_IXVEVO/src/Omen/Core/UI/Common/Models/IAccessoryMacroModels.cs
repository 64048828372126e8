/*
 * Two contracts for accessory macros. One writes a macro item to a device, optionally to a chosen
 * physical button, resets one key or the whole device to defaults, and stores macros to flash. The
 * other loads, saves and deletes macro items, finds one by GUID, and keeps tutorial-finished and
 * feature-state values. Item storage and device writes are asynchronous and return success as a
 * bool.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public interface IAccessoryMacroHIDCommandModel
    {
        Task<bool> WriteAsync(AccessoryMacroItem item);
        Task<bool> WriteAsync(AccessoryMacroItem item, AccessoryMacroPhysicalButton target);
        /// <summary>
        /// These methods take a raw byte target, while WriteAsync takes an
        /// AccessoryMacroPhysicalButton.
        /// </summary>
        Task<bool> SetKeyToDefault(byte target);
        Task<bool> RestoreDeviceToDefault();
        Task<bool> StoreMacroToFlash(byte target);
    }

    public interface IAccessoryMacroItemStorageModel
    {
        Task<ObservableCollection<AccessoryMacroItem>> GetAllMacroItemsAsync();
        Task<bool> SaveMacroItemAsync(AccessoryMacroItem item, bool saveAppliedButtons = true);
        Task<bool> DeleteMacroItemAsync(AccessoryMacroItem item);
        bool GetTutorialFinishState(AccessoryMacroFilter macroType);
        bool SaveTutorialFinishState(AccessoryMacroFilter macroType, bool isFinish);
        string GetFeaturesStateValue(MacroSettings type);
        bool SaveFeaturesStateValue(MacroSettings type, object value);
        AccessoryMacro.MacroItemHelper.AppliedButtonHelper AppliedButtonHelper { get; }
        /// <summary>
        /// Returns a bool, with the found item in output.
        /// </summary>
        bool GetMacroItemByGUID(string macroGUID, out AccessoryMacroItem output);
    }
}
