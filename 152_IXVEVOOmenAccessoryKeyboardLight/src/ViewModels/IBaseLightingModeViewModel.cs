/*
 * Declares what each lighting mode view model supports. It toggles its control's visibility,
 * applies, resets or discards pending edits, and refreshes the UI from cached state. It also
 * rebuilds the keyboard layout and starts or stops the animated preview.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Enums;
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

using static IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Enums.EventType;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.ViewModels
{
    public interface IBaseLightingModeViewModel
    {
        bool IsControlVisible { get; set; }
        void ApplyChanges();
        void ResetToDefault();
        void DiscardChanges();
        /// <summary>
        /// Sends the applied effect to the device. The flag chooses whether it is also written to
        /// flash, and callers can await the send.
        /// </summary>
        Task SetAppliedLightingEffect(bool storeToFlash);
        /// <summary>
        /// Refreshes the view from already cached values rather than reading the device.
        /// </summary>
        void UpdateUIByCached();
        void UpdateKeyboardLayout();
        void StartAnimation();
        void StopAnimation();
    }
}
