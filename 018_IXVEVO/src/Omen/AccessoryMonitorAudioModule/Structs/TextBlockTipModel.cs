/*
 * Groups the title item of one text block header with its tip model and a tooltip view model.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class TextBlockTipModel
    {
        public IMenuItem TitleText
        { get; set; }

        public TipModel TipItem
        { get; set; }

        public TooltipControlViewModel TooltipVM
        { get; set; }
    }
}
