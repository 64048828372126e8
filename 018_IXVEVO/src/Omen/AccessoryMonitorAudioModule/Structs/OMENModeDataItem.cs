/*
 * A menu item that carries the list of data control models for one mode.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class OMENModeDataItem : MenuItem
    {
        public List<IOMENDataControlModel> ModeDataList
             { get; set; }
    }
}
