/*
 * Holds a tip's button and info items, plus a flag that says whether the tip view is shown.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class TipModel
    {
        public IMenuItem TipButton
        { get; set; }

        public IMenuItem TipInfo
        { get; set; }

        public bool TipViewItemVisibility
        { get; set; }
    }
}
