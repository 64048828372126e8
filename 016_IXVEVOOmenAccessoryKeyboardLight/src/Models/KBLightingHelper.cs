using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Logger;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Models
{
    /// <summary>
    /// The KB Lighting helper.
    /// </summary>
    public class KBLightingHelper
    {
        /// <summary>
        /// Gets or sets the currently applied keyboard mode.
        /// </summary>
        /// <value>.
        /// The current applied keyboard mode.
        /// </value>
        public static AccessoryKeyboardLightingConsts.KeyboardMode CurrentKbApplyMode { get; set; } = AccessoryKeyboardLightingConsts.KeyboardMode.Static;

        /// <summary>
        /// Gets or sets the previous edit mode.
        /// </summary>
        /// <value>.
        /// The previous edit mode.
        /// </value>
        public static AccessoryKeyboardLightingConsts.KeyboardMode PreviousEditMode { get; set; } = AccessoryKeyboardLightingConsts.KeyboardMode.Static;
        /// <summary>
        /// Public, static and writable, so one value is shared by every user of the class. It stays
        /// true until some code sets it.
        /// </summary>
        public static bool HasDefultSetting = true;

        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="functionName">Name of the function.</param>
        /// <param name="msg">The MSG.</param>
        public static void LogError(string functionName, string msg)
        {
            // For example, LogError("GetKeyLayout", "no file") logs
            // "AccessoryKeyboardLightingModule (GetKeyLayout) : no file".
            OMENEventSource.Log.Error($"AccessoryKeyboardLightingModule ({functionName}) : {msg}");
        }
    }
}
