/*
 * Writes the stored macro assignments to the McCree mouse buttons, and runs software macros when
 * the mouse reports a button press. Both paths reload the table of applied buttons, which maps a
 * physical button to a macro GUID, and look the macro up in the local storage model. A reset goes
 * through every McCree button: an assigned button that the current layout does not exclude gets
 * its macro written, and any other button is set back to its hardware default.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using MacroLayout = IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro.MouseMacroLayout;
using ms = IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro;
using m = IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;
using m1 = IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using mi = IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Background.McCreeBg
{
    public class McCreeMacroController
    {
        #region Dictionary
        /// <summary>
        /// Maps the byte in a button auto report to a physical button. Codes 1 to 11 are M1 to M11,
        /// and any other code is ignored.
        /// </summary>
        private static readonly Dictionary<byte, AccessoryMacroPhysicalButton> AutoReportMap = new Dictionary<byte, AccessoryMacroPhysicalButton>() {
            {1,AccessoryMacroPhysicalButton.Mouse_McCree_M1},
            {2,AccessoryMacroPhysicalButton.Mouse_McCree_M2},
            {3,AccessoryMacroPhysicalButton.Mouse_McCree_M3},
            {4,AccessoryMacroPhysicalButton.Mouse_McCree_M4},
            {5,AccessoryMacroPhysicalButton.Mouse_McCree_M5},
            {6,AccessoryMacroPhysicalButton.Mouse_McCree_M6},
            {7,AccessoryMacroPhysicalButton.Mouse_McCree_M7},
            {8,AccessoryMacroPhysicalButton.Mouse_McCree_M8},
            {9,AccessoryMacroPhysicalButton.Mouse_McCree_M9},
            {10,AccessoryMacroPhysicalButton.Mouse_McCree_M10},
            {11,AccessoryMacroPhysicalButton.Mouse_McCree_M11},
        };

        /// <summary>
        /// Lists, per layout, the buttons that never get a macro during reset and are set to their
        /// default instead; for Default6, M8 and M9 are reset even when a macro is assigned. Every
        /// layout the layout setting can return must have an entry here, or the indexer in
        /// ResetMouseMacro throws.
        /// </summary>
        private static readonly Dictionary<MacroLayout, List<AccessoryMacroPhysicalButton>> IgnoreTable = new Dictionary<MacroLayout, List<AccessoryMacroPhysicalButton>> {
            { MacroLayout.Default6, new List<AccessoryMacroPhysicalButton>() { AccessoryMacroPhysicalButton.Mouse_McCree_M9, AccessoryMacroPhysicalButton.Mouse_McCree_M8 } },
            { MacroLayout.Product15,new List<AccessoryMacroPhysicalButton>() { AccessoryMacroPhysicalButton.Mouse_McCree_M5, AccessoryMacroPhysicalButton.Mouse_McCree_M4 } },
            { MacroLayout.Beginner3,new List<AccessoryMacroPhysicalButton>(){ } },
            { MacroLayout.Professional7, new List<AccessoryMacroPhysicalButton>() { }}
        };
        #endregion

        private static IAccessoryMacroItemStorageModel _storageModel = new AccessoryMacroItemStorageModel("AccMacrosV2", AccessoryType.Mouse_McCree);
        private static AccessoryMacroHIDCommandModelV2 _macroModel = new AccessoryMacroHIDCommandModelV2(AccessoryType.Mouse_McCree);

        public static async Task<bool> ResetMouseMacro()
        {
            var totalSuccess = true;
            // Default6 is the value passed for use when no layout setting is stored.
            var layout = new UserDataStorageModel("McCree").LoadMacroLayoutSetting(MacroLayout.Default6);
            var _ignoreTable = IgnoreTable[layout];
            //獲取本地存儲的宏配置
            var macroItemTask = Task.Run(async () => { return await _storageModel.GetAllMacroItemsAsync(); });
            // Blocks until the stored items are loaded; they are loaded once and shared by all the
            // buttons below.
            var macroItems = macroItemTask.Result;

            //獲取應被應用的宏配置
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();
            var _appliedBtns = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(AccessoryType.Mouse_McCree);

            // Each button gets up to three attempts, with a 150 ms pause before each; a successful
            // write ends its attempts. Example: a write that fails twice and succeeds on the third
            // try is logged with retry 3 and leaves totalSuccess true.
            foreach (var position in AccessoryMacroConsts.AllButtonCollection_McCree)
            {
                int retryCount = 0;
                while (retryCount < 3)
                {
                    // Checked on every attempt, so a queued reset is honoured within one attempt.
                    if (Entry.LockCount.GetCount() > 1)
                    {
                        OMENEventSource.Log.Error($"[McCreeBg] {nameof(McCreeMacroController)} - new profile change incoming, cancel current task...");
                        return false;
                    }

                    retryCount++;
                    await Task.Delay(150);
                    if (_appliedBtns.ContainsKey(position) && !_ignoreTable.Contains(position))
                    {
                        var guid = _appliedBtns[position];
                        // If no stored item has this GUID, FirstOrDefault passes null to
                        // WriteAsync.
                        var items = macroItems.Where(item => item.Guid.Equals(guid));

                        var writeResult = await _macroModel.WriteAsync(items.FirstOrDefault(), position);

                        if (writeResult)
                        {
                            OMENEventSource.Log.Info($"[McCreeBg] {nameof(McCreeMacroController)} - {nameof(ResetMouseMacro)} - Write macro success in {position.ToString()} with retry- {retryCount}");
                            totalSuccess &= writeResult;
                            break;
                        }

                    }
                    else
                    {
                        // The button's hardware index comes from the shared table keyed by device
                        // type and button.
                        var hardwareIndex = mi.HardwareIndexHelper.MacroHardwareIndexTable[AccessoryType.Mouse_McCree][position];
                        var writeDefaultResult = await _macroModel.SetKeyToDefault(hardwareIndex);
                        if (writeDefaultResult)
                        {
                            OMENEventSource.Log.Info($"[McCreeBg] {nameof(McCreeMacroController)} - {nameof(ResetMouseMacro)} - Write macro finally success in {position.ToString()} with retry- {retryCount}");
                            totalSuccess &= writeDefaultResult;
                            break;
                        }
                    }
                    // Only reached after a failed third attempt; it marks the whole reset as
                    // failed but carries on with the next button.
                    if (retryCount == 3)
                    {
                        OMENEventSource.Log.Error($"[McCreeBg] {nameof(McCreeMacroController)} - {nameof(ResetMouseMacro)} - Write macro fail in {position.ToString()} with retry- {retryCount}");
                        totalSuccess = false;
                    }
                }
            }

            return totalSuccess;
        }

        /// <summary>
        /// Runs on each button auto report; the message must be a boxed byte.
        /// </summary>
        public static void MouseKeyPressedEvent(object msg)
        {
            // Unboxing anything other than a byte throws here, outside the try, so the exception
            // reaches the caller.
            byte value = (byte)msg;

            try
            {
                // Reloaded on every press so a change of assignment takes effect on the next
                // click.
                _storageModel.AppliedButtonHelper.ReloadAppliedTable();
                var _appliedBtns = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(AccessoryType.Mouse_McCree);
                if (AutoReportMap.ContainsKey(value))
                {
                    var key = AutoReportMap[value];
                    if (_appliedBtns.ContainsKey(key))
                    {
                        AccessoryMacroItem item = null;
                        var guid = _appliedBtns[key];
                        // A GUID with no stored item is logged and the press is dropped.
                        if (!_storageModel.GetMacroItemByGUID(guid, out item))
                        {
                            OMENEventSource.Log.Error($"[KeyBg] {nameof(McCreeMacroController)} - {nameof(MouseKeyPressedEvent)} - Query macro fail;");
                            OMENEventSource.Log.Error($"[KeyBg] {nameof(McCreeMacroController)} - {nameof(MouseKeyPressedEvent)} - macro guid: {guid};");

                            return;
                        }
                        // The factory may return null, in which case nothing runs.
                        var macro = ms.MacroFactory.CreateMacro(item);
                        if (macro != null) macro.run(false);
                    }

                }

            }
            catch { }
        }
    }
}
