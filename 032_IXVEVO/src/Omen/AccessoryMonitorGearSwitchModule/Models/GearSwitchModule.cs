using System;
using System.Threading.Tasks;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    /// <summary>
    /// Monitor calls of the gear switch page that answer whether the monitor took the value: each
    /// set goes through the model and is read back.
    /// </summary>
    public static class GearSwitchModule
    {
        public static class Device
        {
            /// <summary>
            /// True when the monitor reports the mode after it was sent.
            /// </summary>
            public static async Task<bool> SetViewingMode(AccessoryMonitorGearSwitchControlModel model, ViewingModeTypes mode)
            {
                await model.SetViewingMode(mode);
                return await model.GetViewingMode() == mode;
            }

            /// <summary>
            /// Brings the layout back to its default before another layout is applied: inputs the
            /// user swapped are swapped back on the monitor, and the saved swap flag is cleared.
            /// </summary>
            public static async Task SetDefaultValue(AccessoryMonitorGearSwitchControlModel model)
            {
                if (!Settings.Default.SwitchScreenMode)
                {
                    return;
                }

                var mode = await model.GetViewingMode();
                if (mode.HasValue)
                {
                    await model.SetSwapInput(mode.Value);
                    Settings.Default.SwitchScreenMode = false;
                    Settings.Default.Save();
                }
            }

            /// <summary>
            /// Swaps the two inputs of the monitor's current layout, which the page lists as first
            /// and second; true when the monitor then shows them the other way round, read in the
            /// page's order (GetInputData(mode) lists PIP_PBP_LeftBottom's right input first).
            /// </summary>
            public static async Task<bool> SwitchScreenMode(AccessoryMonitorGearSwitchControlModel model, RenameInputTypes first, RenameInputTypes second)
            {
                var mode = await model.GetViewingMode();
                if (!mode.HasValue)
                {
                    return false;
                }

                await model.SetSwapInput(mode.Value);
                var left = await model.GetViewingModeInput(true);
                var right = await model.GetViewingModeInput(false);
                if (!left.HasValue || !right.HasValue)
                {
                    return false;
                }

                var shown = new[] { await model.GetRenameInputType(left.Value), await model.GetRenameInputType(right.Value) };
                if (mode == ViewingModeTypes.PIP_PBP_LeftBottom)
                {
                    Array.Reverse(shown);
                }
                return shown[0] == second && shown[1] == first;
            }
        }
    }
}
