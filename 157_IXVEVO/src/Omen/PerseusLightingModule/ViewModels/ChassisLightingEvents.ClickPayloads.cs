/*
 * Payload structs carried by click events: a colour picker click with its lighting mode and an
 * untyped value, and a phase button click with its action and index.
 */
namespace IXVEVO.Omen.PerseusLightingModule.ViewModels
{
    using IXVEVO.Omen.PerseusLightingModule.Models;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using Core.Common.Events;

    /// <summary>
    /// Struct ColorPickerClickObject.
    /// </summary>
    public struct ColorPickerClickObject
    {
        // Fields
        public ChassisLightingConsts.ChassisModeSetting  Mode;
        public object Data;
    }

    /// <summary>
    /// Struct PhaseClickObject.
    /// </summary>
    public struct PhaseClickObject
    {
        public ChassisLightingConsts.PhaseButtonAction Action;
        public int Index;
    }
}
