/*
 * Pairs a chassis mode setting with an untyped payload, which each reader must cast to the type it
 * expects.
 */
using System.Windows;

using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public struct ColorPickerClickObject
    {
        public ChassisLightingConsts.ChassisModeSetting Mode;
        public object Data;
    }
}
