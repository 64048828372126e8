/*
 * A menu item that carries the list of data entries making up one mode.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
{
    public class OMENModeDataItem : MenuItem
    {
        public List<IOMENDataControlModel> ModeDataList { get; set; }
    }
}
