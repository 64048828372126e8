/*
 * Pairs a title text with tip data, made of a button, its info text and a visibility flag, plus a
 * tooltip view model.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Windows;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
{
    public class TextBlockTipModel
    {
        public IMenuItem TitleText { get; set; }

        public TipModel TipItem { get; set; }

        public TooltipControlViewModel TooltipVM { get; set; }
    }

    public class TipModel
    {
        public IMenuItem TipButton { get; set; }

        public IMenuItem TipInfo { get; set; }

        /// <summary>
        /// A plain auto-property on a plain class, so changing it after binding raises no
        /// notification.
        /// </summary>
        public bool TipViewItemVisibility { get; set; }
    }
}
