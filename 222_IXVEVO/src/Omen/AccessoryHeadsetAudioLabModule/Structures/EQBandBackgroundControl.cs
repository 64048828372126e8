/*
 * Holds the labels of an equalizer band background: a title, a background image path, top and
 * bottom unit items each with their own value item, and a middle value.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
{
    public class EQBandBackgroundControl
    {
        public IMenuItem UnitTitle { get; set; }
        public string BackgrundImagePath { get; set; }
        public IMenuItem TopUnit { get; set; }

        public IMenuItem TopUnitValue { get; set; }

        public IMenuItem BottomUnit { get; set; }

        public IMenuItem BottomUnitValue { get; set; }

        public IMenuItem MiddleUnitValue { get; set; }
    }
}
